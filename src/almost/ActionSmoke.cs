using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/Smoke")]
	public class ActionSmoke : ActionBO
	{
		SmokeSomething smoke;

		public override bool IsAvailable(GameObject player, BO bo)
		{
			// Hold actions start smoking; other action types only check whether the item is
			// already consumed.
			if (actionType == ActionType.Hold) { 
				// Reset so a stale ability is never reused from an earlier check.
				smoke = null;
				if(m_Locomotion != null) {
				smoke = m_Locomotion.GetAbility<SmokeSomething>();
				if (smoke == null || !smoke.CanStartAbility())
					return false;
				}
				else
					return false;

				//check if bo is consumable
				if (bo is IConsumable == false || (bo as IConsumable).IsConsumed)
					return false;
				else
					return (bo as IConsumable).CanConsume();
			} else {
				smoke = null;
				//check if bo is consumable
				if (bo is IConsumable && (bo as IConsumable).IsConsumed)
						return true;
				return false;
			}
		}

		/// <summary>
		/// smoke is set only on the Hold path; other action types leave it null, so the call
		/// is skipped for them.
		/// </summary>
		public override void StartAction(GameObject player, BO bo)
		{
			if(smoke != null && smoke.CanStartAbility())
				smoke.StartAbility();
		}
	}
}
