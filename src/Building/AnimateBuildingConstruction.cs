/*
 * Tweens how many of a building's element instances are shown, rising from zero to the count taken
 * at Awake, inactive ones included, with an OutCubic ease. Each tweened value goes through
 * Building.SetDisplayedElementCount and then redraws the BuildingRenderer against the parent
 * LevelMap.
 */
using Jalmeria.Map;
using Jalmeria.Map.Renderer;
using DG.Tweening;
using UnityEngine;

namespace Jalmeria.Building
{
	public class AnimateBuildingConstruction : MonoBehaviour
	{
		public float duration;

		Building building;
		BuildingRenderer buildingRenderer;
		LevelMap levelMap;

		int buildingElementCount;
		int displayedElementCount;

		void Awake()
		{
			building = GetComponent<Building>();
			buildingRenderer = building.GetComponent<BuildingRenderer>();
			levelMap = building.GetComponentInParent<LevelMap>();
			// Counted once here, so elements added later are never reached by the tween.
			buildingElementCount = building.GetElementInstances(true).Count;
		}

		public void Animate()
		{
			displayedElementCount = 0;
			DOTween.To(() => DisplayedElementCount, x => DisplayedElementCount = x, buildingElementCount, duration).SetEase(Ease.OutCubic);
		}

		int DisplayedElementCount
		{
			get
			{
				return displayedElementCount;
			}
			set
			{
				displayedElementCount = value;
				building.SetDisplayedElementCount(displayedElementCount);
				buildingRenderer.UpdateRenderer(levelMap);
			}
		}
	}
}
