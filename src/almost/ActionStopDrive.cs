/*
 * Stops every Drive ability on the player's locomotion, then raises the OnStartAction event on the
 * player; the action is always available.
 */
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/StopDrive")]
	public class ActionStopDrive : ActionBase
	{
		public override bool IsAvailable(GameObject player, GameObject target)
		{
		return true;
		}

		public override void StartAction(GameObject player, GameObject target)
		{
			UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
			if (cc != null) {
				foreach (Drive drive in cc.GetAbilities<Drive>()) {
					drive.StopAbility();
				}
			}
			// The event fires even when no locomotion was found.
			if (player != null)
				Opsive.Shared.Events.EventHandler.ExecuteEvent(player, "OnStartAction");
		}
	}
}
