/*
 * Detail panel for harvestables; selecting one shows the panel but fills in nothing.
 */
using Jalmeria.Map;
using UnityEngine;

namespace Jalmeria.UI.Tab.Content
{
	public class HarvestableDetails : EntityDetails
	{
		public override void SetSelectedEntity(object entity)
		{
		}

		public override void UpdateContent()
		{
		}
	}
}
