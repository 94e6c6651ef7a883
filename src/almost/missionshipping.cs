/*
 * Mission that counts drone shipments or the money spent on them, depending on type. The counters
 * live in orderInfo, which PreSave writes into the mission data payload and PostLoad reads back;
 * Reset starts them at zero. Each OnShippedOrder event goes through MeetsCondition, which raises
 * the counters when the drone matches a requirement.
 */
using System;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	[CreateAssetMenu(menuName = "Missions/ShippingMission")]
	public class MissionShipping : Mission
	{

		public enum Type
		{
			MoneySpent,
			TimesShipped
		}

		public Type type;

		protected OrderInfo orderInfo;

		public override void PostLoad()
		{
			OrderInfo d = data.GetPayload<OrderInfo>();
			// With no saved payload, the counters start fresh at zero, so orderInfo is not left
			// null after loading.
			if(d == null)
			{
				orderInfo = new OrderInfo();
			}
			else
			{
				orderInfo = d;
			}
			
		}

		public override void PreSave()
		{
			data.SetPayload(orderInfo);
		}

		public override void Reset()
		{
			orderInfo = new OrderInfo();
			base.Reset();
		}

		public override void ActivateMission()
		{
			base.ActivateMission();
			EventHandler.RegisterEvent<ShippingOption, int>("OnShippedOrder", OnShipped);
		}

		public override void OnMissionComplete()
	    {
	        base.OnMissionComplete();
			EventHandler.UnregisterEvent<ShippingOption, int>("OnShippedOrder", OnShipped);
	    }

		#region delegate actions

		void OnShipped(ShippingOption shipOption, int price)
		{
			if(MeetsCondition(shipOption.droneItem, price))
				DoRequirementsCheck();
		}



		public virtual bool MeetsCondition(DroneItem shipValue, int price)
		{
			if(IsComplete)
				return false;

			for(int i = 0; i < requirements.Count; i++)
			{
				req = requirements[i];
				if(IsItemCompatable(req, shipValue))
				{
					// Counters rise at most once per shipment, because the loop returns at the
					// first matching requirement. A completed mission stops counting.
					orderInfo.moneySpent += price;
					orderInfo.timesShipped += 1;
					return true;
				}
			}
			
			return false;
		}
		public bool IsItemCompatable(MissionRequirement req, DroneItem shippingValue)
		{
			// A drone matches when any of its item values shares the requirement's value type. A
			// requirement without itemValue never matches.
			if(req.itemValue != null)
			{
				for(int i = 0; i < shippingValue.itemValues.Count; i++)
				{
					if(shippingValue.itemValues[i].valueType == req.itemValue.valueType)
						return true;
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

				// Progress divides the chosen counter by the target: 3 shipments against 5 gives
				// 0.6, and 300 spent against 1000 gives 0.3.
				if(type == Type.MoneySpent)
				{
					if(req.itemValue != null)
						req.progress = (float)orderInfo.moneySpent / req.itemValue.value;
					if(req.progress < 1)
						complete = false;
				}
				else
				{
					if(req.itemValue != null)
						req.progress = (float)orderInfo.timesShipped / req.itemValue.value;
					if(req.progress < 1)
						complete = false;
				}
			}
			return complete;
		}

	

		#endregion  

		
		public override string FormatDescription(MissionRequirement req)
		{
			string Name = "<b>" + req.itemValue.valueType.ValueName + "</b>";

			return "Make " + req.itemValue.value + " shipments using " + Name;
		}
	}

	[Serializable]
	public class OrderInfo
	{
		public int timesShipped;
		public int moneySpent;
	}

}
