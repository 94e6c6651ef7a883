/*
 * Completes a sale to a customer who has an active deal and is not finished, by calling the
 * customer's TrySell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/TrySell")]
	public class ActionTrySell : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
			NPCCustomer npc = bo as NPCCustomer;
			if (npc == null)
				return false;

			if (npc.deal.isActive && npc.state != NPCCustomer.State.Finished)
				return true;

			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
			(bo as NPCCustomer).TrySell();
		}

		/// <summary>
		/// Returns the list unchanged; a subclass can override it to narrow the items.
		/// </summary>
		public virtual List<InventoryItem> Filter(List<InventoryItem> inventory)
		{
			return inventory;
		}
	}
}
