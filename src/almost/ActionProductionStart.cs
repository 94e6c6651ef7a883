/*
 * Starts or stops a production object; the prompt reflects whether it can start or stop, using the
 * object cached by the last IsAvailable call.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/AutoProductionStart")]
	public class ActionProductionStart : ActionShowInventory
	{
		public bool isStart;

		ProductionObject po;

		public override string actionMessage {
			get {
			
			if (po != null) {
				if (po.CanStart) 
					return  "Start Production";
				else if (po.CanStop)
					return "Stop Production";
			}
			return "Start/Stop Production";
			}
		}

		public override bool IsAvailable (GameObject player, BO bo) {
			if (bo == null || bo.IsPickedUp)
				return false;
						
			po = bo as ProductionObject;
			if(po == null)
				return false;

			// Offered only when CanStart is true; StartAction's stop branch runs only if it is
			// called while CanStart is false.
			if (po.CanStart)
				return true;
			
			return false;
		}

		/// <summary>
		/// Skips the base StartAction, so no inventory screen opens.
		/// </summary>
		public override void StartAction(GameObject player, BO bo)
		{
			po = bo as ProductionObject;
			if(po != null) {
			if (po.CanStart)
				po.StartWorking();
			else
				po.StopWorking();
			}
		}
	}
}
