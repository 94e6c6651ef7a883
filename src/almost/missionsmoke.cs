/*
 * Mission that tracks how high the player gets from smoking. Each OnPlayerGotHigh broadcast is
 * wrapped as an InventoryItem whose quantity is the amount in hundredths. MeetsCondition adds or
 * removes progress directly on the requirements, and RequirementsMet only checks that every
 * progress has reached 1. Progress is not restored from saves.
 */
using System;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	[CreateAssetMenu(menuName = "Missions/SmokeMission")]
	public class MissionSmoke : MissionItems
	{

		public enum Type
		{
			Generic,
			JointType,
			WeedType,
			SpecificJoint
		}

		public Type type;

		public bool singleStrain;
		public bool ignoreSoberup;
		

		public override void ActivateMission()
		{
			base.ActivateMission();
			EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
		}

		public override void OnMissionComplete()
	    {
	        base.OnMissionComplete();
			EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
	    }

		#region delegate actions

		void OnGotHigh(AttributeTracker tracker, BI item, float amount)
		{
			// The amount travels as hundredths truncated to an int: 0.257 becomes 25, which
			// MeetsCondition turns back into 0.25.
			if(MeetsCondition(new InventoryItem(){Item=item, quantity= (int)(amount * 100)}, null))
				DoRequirementsCheck();
		}

		public override void PostLoad()
		{
			base.PostLoad();
			foreach(MissionRequirement req in requirements)
			{
				// Progress is rebuilt as all or nothing after loading: 1 for a completed mission,
				// otherwise 0.
				req.progress = IsComplete ? 1 : 0;
			}
		}
		

		public virtual bool MeetsCondition(InventoryItem inventoryItem, NPCCustomer customer)
		{
			if(IsComplete)
				return false;

			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];

				if(IsItemCompatable(req, inventoryItem))
				{
					// The gain is scaled by the requirement's quantity: a high of 0.25 toward a
					// requirement of 5 adds 0.05.
					req.progress += inventoryItem.Quantity * 0.01f / req.inventoryItem.quantity;
					return true;
				}

				// With singleStrain set, a non-matching item wipes progress. A null item, as in
				// AttributeTracker's tick broadcasts, subtracts the same scaled amount unless
				// ignoreSoberup is set.
				if(singleStrain && inventoryItem.Item != null)
				{
					req.progress = 0;
				}
				else if(!ignoreSoberup && inventoryItem.Item == null)
				{
					req.progress -= inventoryItem.Quantity * 0.01f / req.inventoryItem.quantity;
				}
				return false;
			}
			
			return false;
		}

		#endregion

		public override bool IsItemCompatable(MissionRequirement req, InventoryItem inventoryItem)
		{
			
			//check joints if we have a specific item
			if(inventoryItem.Item != null)
			{
				switch(type)
				{
					case Type.JointType:
						JointItem joint = inventoryItem.Item as JointItem;
						JointItem jointReq = req.inventoryItem.Item as JointItem;
						return jointReq && joint && joint.jointBase == jointReq.jointBase;
	
					case Type.WeedType:
						JointItem jointWeedType = inventoryItem.Item as JointItem;
						StrainItem strainReq = req.inventoryItem.Item as StrainItem;
						if(jointWeedType && strainReq)
							return jointWeedType.strain == strainReq;

						// For WeedType, an item that is the required strain itself also matches,
						// not only joints of that strain.
						return inventoryItem.Item == strainReq;
						
	
					case Type.SpecificJoint:
						return inventoryItem.Item == req.inventoryItem.Item;

					default:
						// Generic accepts any non-null item, and a null item never matches under
						// any type.
						return inventoryItem.Item != null;
				}
										
				
			}
			
			return false;
		}

		

		public override bool RequirementsMet()
		{
			bool complete = true;
			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];
				
				if(req.progress < 1)
					complete = false;
			}

			return complete;
		}
		
		public override string FormatDescription(MissionRequirement req)
		{
			string Name = "<b>" + (req.inventoryItem.Item != null ? FormatedItemName(req.inventoryItem.Item) : req.category.CategoryName) + "</b>";

			return "Reach a high of " + req.inventoryItem.quantity + " smoking " + Name;
		}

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
