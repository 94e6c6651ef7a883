/*
 * Starts every Use ability whose action ID matches the ThrowObject ability's ID, falling back to a
 * fixed ID when that ability is missing; IsAvailable always reports false.
 */
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Character;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/PromoteConsumable")]
	public class ActionThrow : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
			UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
			if (cc != null) {
				foreach (Use use in cc.GetAbilities<Use>()) {
					// The ThrowObject lookup is repeated for each Use ability in the loop.
					if (use.ActionID == (cc.GetAbility<ThrowObject>()?.ActionID ?? 69)) {
						use.StartAbility();
					}
				}
			}
		}
	}
}
