/*
 * Mission that advances when samples handed to customers match its requirements. While active it
 * listens for OnSampleSuccess, and OnSample filters by shop when shopSpecific is set.
 * MeetsCondition logs each accepted sample as a one-unit entry in itemData.items, and
 * RequirementsMet later counts those entries per requirement to set progress. The type field
 * selects the match rule: exact item, joint base, strain, or specific joint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	[CreateAssetMenu(menuName = "Missions/SamplesMission")]
	public class MissionSamples : MissionItems
	{
		
		public override void ActivateMission()
		{
			base.ActivateMission();
			EventHandler.RegisterEvent<InventoryItem, NPCCustomer>("OnSampleSuccess", OnSample);
		}

		public override void OnMissionComplete()
	    {
	        base.OnMissionComplete();
			EventHandler.UnregisterEvent<InventoryItem, NPCCustomer>("OnSampleSuccess", OnSample);
	    }

		
		[NonSerialized] List<InventoryItem> items = new List<InventoryItem>();
		public Type type;
		

		public enum Type
		{
			Generic,
			JointType,
			WeedType,
			SpecificJoint
		}

		void OnSample(InventoryItem inventoryItem, NPCCustomer customer)
		{
			//do checks for shop
			if(!shopSpecific || manager.shop == customer.shop)
			{
				if(MeetsCondition(inventoryItem, customer))
					DoRequirementsCheck();
			}
		}

		#region delegate actions

		public virtual bool MeetsCondition(InventoryItem inventoryItem, NPCCustomer customer)
		{
			if(IsComplete)
				return false;

			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];
				// A requirement with no npcGroup accepts the sample without checking the item.
				// Otherwise the customer's group must match and the item must pass
				// IsItemCompatable. The sample is recorded at most once, for the first requirement
				// that accepts it.
				if(req.npcGroup == null || (customer.npcData.group == req.npcGroup && IsItemCompatable(req, inventoryItem)))
				{
					// Each sample is stored with quantity 1, so the entry count in RequirementsMet
					// equals the number of samples given.
					itemData.items.Add(new InventoryItem(){Item=inventoryItem.Item, quantity=1});
					return true;
				}
				
			}
			
			return false;
		}

		#endregion

		public override bool IsItemCompatable(MissionRequirement req, InventoryItem inventoryItem)
		{
			//If there is no specified item then check category
			if(req.inventoryItem.Item == null && (req.category == inventoryItem.Item.category || req.category == inventoryItem.Item.parentCategory))
			{
				// Quality must be strictly above the requirement's: a required quality of 2
				// accepts 3 but not 2.
				if(req.inventoryItem.SimpleQuality < inventoryItem.SimpleQuality)
				{
					Debug.Log(inventoryItem.Item + "Req Compatible " + true);
					return true;
				}
			}

			//check joints if we have a specific item
			if(req.inventoryItem.Item != null && inventoryItem.Item != null && type != Type.Generic)
			{
				JointItem joint = inventoryItem.Item as JointItem;
				if(joint)
				{
					switch(type)
					{
						case Type.JointType:
							JointItem jointReq = req.inventoryItem.Item as JointItem;
							if(jointReq)
								return joint.jointBase == jointReq.jointBase;
						break;

						case Type.WeedType:
							StrainItem strainReq = req.inventoryItem.Item as StrainItem;
							if(strainReq)
								return joint.strain == strainReq;
						break;

						case Type.SpecificJoint:
							return inventoryItem.Item == req.inventoryItem.Item;
					}
										
				}
			}
			
			return false;
		}
		

		/// <summary>
		/// Progress is the number of matching logged entries divided by the required quantity: 3
		/// matches against a quantity of 4 gives 0.75. The loop continues after an incomplete
		/// requirement, so every progress value is refreshed.
		/// </summary>
		public override bool RequirementsMet()
		{
			List<InventoryItem> inv = itemData.items;
			bool complete = true;
			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];

				// This scratch list is shared across requirements, so it must be cleared for each
				// one or counts would carry over.
				items.Clear();

				//check specific item
				if(req.inventoryItem.Item != null)
				{
					StrainItem strain;
					switch(type)
					{
						case Type.JointType:
							for(int j = 0; j < inv.Count; j++)
							{
								
								JointItem item = inv[j].Item as JointItem;
								if(item != null && item.jointBase == (req.inventoryItem.Item as JointItem).jointBase)
								{
									items.Add(inv[j]);
								}
							}
						break;
						
						case Type.WeedType:
							strain = req.inventoryItem.Item as StrainItem;
							for(int j = 0; j < inv.Count; j++)
							{
								
								JointItem item = inv[j].Item as JointItem;
								if(item != null && item.strain == strain)
								{
									items.Add(inv[j]);
								}
							}
						break;
						
						case Type.Generic:
							for(int j = 0; j < inv.Count; j++)
							{
								if(inv[j].Item == req.inventoryItem.Item)
								{
									items.Add(inv[j]);
								}
							}
						break;

						case Type.SpecificJoint:
							for(int j = 0; j < inv.Count; j++)
							{
								if(inv[j].Item as JointItem == req.inventoryItem.Item)
								{
									items.Add(inv[j]);
								}
							}
						break;
					}
					
				}

				else
				{
					//check category
					for(int j = 0; j < inv.Count; j++)
					{
						// When the requirement names no item, an entry counts if its category or
						// parent category equals the requirement's category.
						if(req.category == inv[j].Item.category || req.category == inv[j].Item.parentCategory)
						{
							items.Add(inv[j]);
						}
					}
				}

				float count = (float)items.Count;

				req.progress =  count / req.inventoryItem.Quantity;
				if(req.progress < 1)
					complete = false;
			}
			return complete;
		}
		
		public override string FormatDescription(MissionRequirement req)
		{
			string Name = "<b>" + (req.inventoryItem.Item != null ? FormatedItemName(req.inventoryItem.Item) : req.category.CategoryName) + "</b>";

			if(req.npcGroup != null)
				return "Hand out " + req.inventoryItem.quantity + " " + Name + " to " + req.npcGroup.groupType + "s";

			return "Hand out " + req.inventoryItem.quantity + " " + Name;
		}

		/// <summary>
		/// JointType strips the [W] marker from the name before pluralizing. WeedType names the
		/// strain's joints.
		/// </summary>
		string FormatedItemName(BI item)
		{
			switch(type)
			{
				case Type.JointType:
					return item.itemName.Replace("[W]", "") + "s";

				case Type.WeedType:
					return item.ItemName + " joints";

				default:
					return item.itemName + "s";
			}
		}
	}
}
