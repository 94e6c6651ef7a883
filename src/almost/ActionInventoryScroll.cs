/*
 * Makes the inventory-scroll interaction available when the HUD inventory has at least one holder,
 * or in every case when alwaysAvailable is set.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/InventoryScroll")]
	public class ActionInventoryScroll : ActionBase
	{
		public bool alwaysAvailable;
		public override bool IsAvailable (GameObject player, GameObject target) {
			return (alwaysAvailable || Singleton<UI>.Instance.HudInventory.holders.Count > 0);
		}
	}
}
