/*
 * Collects finished product from a production object; type only selects the prompt label, Joint or
 * Pack.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/AutoProductionPickup")]
	public class ActionProductionPickup : ActionShowInventory
	{
		public ActionProductionPickup.Type type;

		ProductionObject po;

		public enum Type {
			Joint,
			Pack
		}

		public override string actionMessage {
			get { 
				switch (type) {
					case Type.Joint:
						return "Pickup Product";
					case Type.Pack:
						return "Pickup Packs";
				}
				return ""; 
			}
		}

		public override bool IsAvailable (GameObject player, BO bo) {
			if (bo == null || bo.IsPickedUp)
				return false;
			
			po = bo as ProductionObject;
			// Needs at least one finished unit, so a count of 0 hides the action.
			if(po == null || po.FinishedProductCount < 1)
				return false;
			
			return true;
		}

		/// <summary>
		/// The base inventory screen is not opened; the pickup goes straight to the production
		/// object.
		/// </summary>
		public override void StartAction(GameObject player, BO bo)
		{
			// po comes from the object passed in.
			po = bo as ProductionObject;
			if(po != null) 
				po.PickupProduct();
		}
	}
}
