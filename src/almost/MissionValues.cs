/*
 * Mission measured against the current shop's live values rather than stored counters. Using an
 * upgrade or placing an object triggers a recheck, but only when the event belongs to the
 * manager's shop. Nothing is kept across saves because progress is recomputed from the shop each
 * time.
 */
using System;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
	[CreateAssetMenu(menuName = "Missions/ShopValueMission")]
	public class MissionValues : Mission
	{
		
		public override void ActivateMission()
		{
			base.ActivateMission();
			EventHandler.RegisterEvent<StructureController, UpgradeItem>("OnUseUpgrade", OnUseUpgrade);
			EventHandler.RegisterEvent<BO>("OnPlacedObject", OnPlace);
		}

		public override void OnMissionComplete()
	    {
	        base.OnMissionComplete();
			EventHandler.UnregisterEvent<StructureController, UpgradeItem>("OnUseUpgrade", OnUseUpgrade);
			EventHandler.UnregisterEvent<BO>("OnPlacedObject", OnPlace);
	    }

		void OnPlace(BO obj)
		{
			if(manager.shop == obj.shop)
				DoRequirementsCheck();
		}

		void OnUseUpgrade(StructureController shop, UpgradeItem arg2)
		{
			//do checks for shop
			if(manager.shop == shop.shop)
			{
				DoRequirementsCheck();
			}
		}

		

		

		public override bool RequirementsMet()
		{
			bool complete = true;
			for(int i = 0; i < requirements.Count; i++)
			{	
				req = requirements[i];
				ShopValues shopValues = manager.shop.shopValues;

				if(req.itemValue != null)
				{
					int value = shopValues.GetValue(req.itemValue.valueType);
					// Progress is the current value divided by the target: 45 against a target of
					// 60 gives 0.75. A requirement without itemValue keeps its previous progress.
					req.progress = (float)value/req.itemValue.value;
				}
				if(req.progress < 1)
					complete = false;
			}
			return complete;
		}
		
		public override string FormatDescription(MissionRequirement req)
		{
			return "REACH " + req.itemValue.value + "% " + req.itemValue.valueType.ValueName;
		}

		public override void PostLoad()
		{
			//nothing to store just use current values
		}

		public override void PreSave()
		{
			//no need for it we cna just keep track of current values
		}
	}

}
