/*
 * Opens the HUD inventory so the player can pick an item to offer a customer as a deal.
 * IsAvailable caches the customer in npc, and actionMessage reads it, so the label follows the
 * last target checked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/OfferDeal")]
	public class ActionOfferDeal : ActionBO
	{
		public Category category;
		NPCCustomer npc;

		public override string actionMessage {
			get { if (npc.shop != null)
					return  "Offer Alternative";
				return "Offer Deal"; }
		}


		public override bool IsAvailable(GameObject player, BO bo)
		{
			npc = bo as NPCCustomer;
			if (npc == null || npc.state == NPCCustomer.State.Finished)
				return false;
			// A customer with a shop must have an active wanted deal; a customer without one must
			// be in the Dealing state.
			if ((npc.shop != null && npc.wantedDeal.isActive) || (npc.shop == null && npc.state == NPCCustomer.State.Dealing))
				return true;

			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);

			npc = bo as NPCCustomer;
			npc.transaction = NPCCustomer.Transaction.Deal;


			// Shop customers get the category of the item they want instead of the asset's
			// configured category.
			if (npc.shop != null)
			{
				Category selCat = npc.wantedDeal.item.Item.category;
				Singleton<UI>.Instance.HudInventory.Show(player, selCat, bo.gameObject, Filter);
			}
			else
				Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, Filter);

		}

		/// <summary>
		/// Returns the list unchanged; a subclass can override it to narrow the offer.
		/// </summary>
		public virtual List<InventoryItem> Filter(List<InventoryItem> inventory)
		{
			return inventory;
		}
	}
}
