/*
 * Base for actions that open the HUD inventory at a configured category for the target. Subclasses
 * override IsAvailable or Filter, and the default filter lists every item.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/ShowInventory")]
	public class ActionShowInventory : ActionBO
	{
		public Category category;

		public override void StartAction (GameObject player, BO bo) {

			base.StartAction(player, bo);
			
			Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, Filter);
        }

        public virtual List<InventoryItem> Filter(List<InventoryItem> inventory)
		{
			return inventory;
		}
	}
}
