/*
 * Offers a sample to a customer by marking the transaction as Sample and opening the HUD inventory
 * at the configured category.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/OfferSample")]
	public class ActionOfferSample : ActionBO
	{
		public Category category;
		public override bool IsAvailable(GameObject player, BO bo)
		{
			NPCCustomer npc = bo as NPCCustomer;
			if (npc == null)
				return false;

			// Customers who are finished, merch shopping, dealing or stealing cannot take a
			// sample; every other state can.
			if (npc.state == NPCCustomer.State.Finished ||
				npc.state == NPCCustomer.State.MerchShopping ||
				npc.state == NPCCustomer.State.Dealing ||
				npc.state == NPCCustomer.State.Stealing)
				return false; 
			
			return true;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);

			(bo as NPCCustomer).transaction = NPCCustomer.Transaction.Sample;
			Singleton<UI>.Instance.HudInventory.Show(player, category, bo.gameObject, Filter);
		}

		/// <summary>
		/// Returns the list as is; a subclass can override it to restrict which items are offered.
		/// </summary>
		public virtual List<InventoryItem> Filter(List<InventoryItem> inventory)
		{
			return inventory;
		}
	}
}
