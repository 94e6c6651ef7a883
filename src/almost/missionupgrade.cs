/*
 * Mission completed by owning enough matching upgrades in the current shop. Using an upgrade
 * triggers a check if it matches any requirement; when shopSpecific is set, the upgrade must be in
 * this shop. RequirementsMet then counts the entries in the shop's upgrade inventory that match
 * each requirement by category or by specific item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	[CreateAssetMenu(menuName = "Missions/UpgradeMission")]
	public class MissionUpgrade : MissionItems
	{
		public override void ActivateMission()
		{
			base.ActivateMission();
			EventHandler.RegisterEvent<StructureController, UpgradeItem>("OnUseUpgrade", OnUpgrade);
		}

		public override void OnMissionComplete()
	    {
	        base.OnMissionComplete();
			EventHandler.UnregisterEvent<StructureController, UpgradeItem>("OnUseUpgrade", OnUpgrade);
	    }

		[NonSerialized] List<InventoryItem> items = new List<InventoryItem>();

		void OnUpgrade(StructureController shop, UpgradeItem item)
		{
			//do checks for shop
			if(!shopSpecific || manager.shop == shop.shop)
			{
				// The upgrade is wrapped as a one-unit item so it can be tested with
				// IsItemCompatable.
				if(MeetsCondition(new InventoryItem(){Item = item, quality = 1, quantity = 1}))
					DoRequirementsCheck();
			}
		}

		#region delegate actions

		public virtual bool MeetsCondition(InventoryItem inventoryItem)
		{
			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];
				if(IsItemCompatable(req, inventoryItem))
				{
					return true;
				}
			}
			
			return false;
		}

		#endregion

		

		public override bool RequirementsMet()
		{
			List<InventoryItem> inv = manager.shop.structureController.upgradeInventory.inventory;
			bool complete = true;
			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];

				items.Clear();
				//count by category
				if(req.category != null)
				{
					for(int j = 0; j < inv.Count; j++)
					{
						InventoryItem item = inv[j];
						if(item.Item.category == req.category || item.Item.parentCategory == req.category)
						{
							items.Add(item);
						}
					}
				}

				//check specific item
				if(req.inventoryItem.Item != null)
				{
					for(int j = 0; j < inv.Count; j++)
					{
						InventoryItem item = inv[j];
						// The Contains check stops an entry that matches both the category and the
						// item from being counted twice.
						if(item.Item == req.inventoryItem.Item && !items.Contains(item))
						{
							items.Add(item);
						}
					}
				}

				float count = (float)items.Count;

				// This counts inventory entries, not their quantities: one matching entry against
				// a required quantity of 2 gives 0.5.
				req.progress =  count / req.inventoryItem.Quantity;
				if(req.progress < 1)
					complete = false;
			}
			return complete;
		}
		
		public override string FormatDescription(MissionRequirement req)
		{
			string Name = "<b>" + (req.inventoryItem.Item != null ? req.inventoryItem.Item.ItemName : req.category.CategoryName) + "</b>";

			return "Upgrade to " + Name;
		}
	}
}
