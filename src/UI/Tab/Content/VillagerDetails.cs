/*
 * Fills the villager panel with the portrait, localized name, states, one row per known skill, the
 * time bar and the equipped tool.
 */
using Jalmeria.Localization;
using Jalmeria.Map;
using Jalmeria.UI.VillagerUI;
using Jalmeria.Village;
using UnityEngine;
using UnityEngine.UI;

namespace Jalmeria.UI.Tab.Content
{
	public class VillagerDetails : EntityDetails
	{
		public Image portrait;
		public LocalizedUIText nameText;
		public VillagerStates villagerStates;
		public GameObject skillListContainer;
		public SkillDescription skillDescriptionPrefab;
		public VillagerTimeBar villagerTimeBar;
		public BasicItemFrame toolItemFrame;

		private Villager villager;

		public override void SetSelectedEntity(object entity)
		{
			// Expects a VillagerOnMap; any other entity makes the as-cast null, and this line then
			// throws.
			villager = (entity as VillagerOnMap).Villager;
		}

		public override void UpdateContent()
		{
			portrait.sprite = villager.portrait;
			nameText.Key = LocalizationManager.Instance.GetKey(villager.name, LocalizationManager.TranslationCateg.Villager);
			villagerStates.Init(villager);

			// Skill rows are rebuilt on every update, so none remain from a previous villager.
			Utility.RemoveAllChildren(skillListContainer);

			foreach (var knownSkill in villager.knownSkills)
			{
				SkillDescription skillDescription = Instantiate(skillDescriptionPrefab, skillListContainer.transform, false);
				skillDescription.SetData(knownSkill.skill, knownSkill.progress);
			}

			villagerTimeBar.SetVillager(villager);
			toolItemFrame.ItemInstance = villager.EquippedTool;
		}
	}
}
