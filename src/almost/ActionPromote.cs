/*
 * Starts the character's PromoteJoints ability when that ability reports that it can start.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Events;
using Opsive.Shared.Game;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/PromoteConsumable")]
	public class ActionPromote : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
			if (player == null)
				return false;

			UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
			PromoteJoints promoteConsumable = cc.GetAbility<PromoteJoints>();
			// Availability is left entirely to the ability's own start check.
			if (promoteConsumable.CanStartAbility())
				return true;

			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
			UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
			// If the locomotion or the ability is missing, only the base StartAction takes effect.
			if (cc != null) {
				PromoteJoints promote = cc.GetAbility<PromoteJoints>();
				if (promote != null) {
					promote.StartAbility();
				}
			}
		}
	}
}
