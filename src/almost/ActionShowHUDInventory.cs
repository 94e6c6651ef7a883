/*
 * Opens the HUD inventory at the configured category for the target, listing only shop items whose
 * use is not None.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/ShowHUDInventory")]
	public class ActionShowHUDInventory : ActionBO
	{
		public Category category;

		public override void StartAction (GameObject player, BO bo) {

			base.StartAction(player, bo);
			
			Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, Filter);
        }

        public virtual List<InventoryItem> Filter(List<InventoryItem> inventory)
		{
			// Items that are not shop items fail the cast and are dropped, along with shop items
			// marked Use.None.
			return inventory.FindAll(i => (i.Item as ShopItem) != null && (i.Item as ShopItem).use != BI.Use.None).ToList();
		}
	}
}
