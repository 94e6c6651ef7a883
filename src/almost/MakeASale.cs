/*
 * Completes a sale between a staff member and the customer in targetGO, using the shop's
 * inventory. It first offers the exact item the customer wanted if enough stock exists. Otherwise
 * it offers a random shop item of the same category with enough quantity, excluding strain items
 * that carry a weed. If neither offer is accepted, the customer is told to reject. The customer
 * and targetGO are cleared before any offer is made, and a missing or finished customer counts as
 * success.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class MakeASale : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetGO;
		public bool startInteract;
		public Stat.Type skillType;
		NPCStaff staff;
		StaffInventory inventory;
		NPCCustomer customer;
		int skill;
		int stoned;
        /// <summary>
        /// Reused across runs; GetItems clears it before filling it again.
        /// </summary>
        List<InventoryItem> items = new List<InventoryItem>();

        //------------------------------------------------------------------------------
        private void InitStaff()
		{
			if (staff == null)
			{
				staff = GetComponent<NPCStaff>();
			}
			if (inventory == null)
			{
				inventory = GetComponent<StaffInventory>();
			}
			skill = (staff.npcData as StaffData).GetSkillValue(skillType);
			stoned = staff.Data.GetStat(Stat.Type.Stoned).value;
		}

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			base.OnStart();
			InitStaff();
			if (targetGO.Value != null)
            {
				customer = targetGO.Value.GetCachedComponent<NPCCustomer>();
			} else
            {
				customer = null;
            }
		}
		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (customer == null || customer.isFinished)
            {
				targetGO.Value = null;
				customer = null;
				return TaskStatus.Success;
            }
			NPCCustomer buyer = customer;
			customer = null;
			targetGO.Value = null;
			Deal deal = buyer.wantedDeal;
			ShopInventory shopInventory = staff.shop.shopInventory;
			staff.UpdateStat(Stat.Type.Stoned, -1);
			InventoryItem inventoryItem = shopInventory.GetInventoryItem(deal.originalItem.Item);
			// The wanted item needs at least the deal's quantity in stock, and the customer's
			// acceptance through OnSelectedDealItem, before TrySell runs.
			if (inventoryItem != null && inventoryItem.Quantity >= deal.item.Quantity && buyer.OnSelectedDealItem(inventoryItem))
			{
				buyer.TrySell();
				return TaskStatus.Success;
			}
			BI bi = deal.originalItem.Item;
			GetItems(shopInventory, ref deal, ref bi, ref items);
			if (items.Count > 0)
			{
				InventoryItem selectedItem = items[UnityEngine.Random.Range(0, items.Count)];
				if (selectedItem != null && buyer.OnSelectedDealItem(selectedItem))
				{
					buyer.TrySell();
					return TaskStatus.Success;
				}
			}
			// Reached when neither the wanted item nor a random substitute was accepted.
			buyer.OnReject();
			return TaskStatus.Failure;
		}

		private void GetItems(ShopInventory inventory, ref Deal deal, ref BI origItem, ref List<InventoryItem> items)
        {
			List<InventoryItem> cachedInventory = inventory.Inventory;
			items.Clear();
			for (int i = 0; i < cachedInventory.Count; i ++)
			{
				InventoryItem item = cachedInventory[i];
				// For example, if the customer wanted 3 units, only same-category items with 3 or
				// more in stock become candidates.
				if (item.Item.category == origItem.category && item.Quantity >= deal.item.Quantity)
				{
					// Non-strain items always pass; strain items pass only when their weed
					// reference is null.
					if (!(item.Item is StrainItem) || (item.item as StrainItem).weed == null)
					{
						items.Add(item);
					}
				}
			}
		}
	}
}
