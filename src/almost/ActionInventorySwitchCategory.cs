/*
 * Offers the category-switch interaction whenever the HUD inventory has at least one category tab.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/InventorySwitchCategory")]
	public class ActionInventorySwitchCategory : ActionBase
	{
		public bool positive;
		public override bool IsAvailable (GameObject player, GameObject bo) {
			return (Singleton<UI>.Instance.HudInventory.catTabs.holders.Count > 0);
		}

		/// <summary>
		/// Empty override: the base StartAction is not called, so starting this action has no
		/// effect here.
		/// </summary>
		public override void StartAction (GameObject player, GameObject bo) {
		}
	}
}
