/*
 * Offers firing when the shootable object's weapon has rounds left in its clip and its item
 * substate equals substateIndex; starting it runs only the base action.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities.Items;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/ShootProjectile")]
	public class ActionShootProjectile : ActionBO
	{
		public int substateIndex;

		public override bool IsAvailable(GameObject player, BO bo)
		{
			// For example, a ClipRemaining of 0 or a different substate hides the action.
			if (bo is ShootableObject && (bo as ShootableObject).weapon != null && (bo as ShootableObject).weapon.ClipRemaining > 0 && (bo as ShootableObject).weapon.GetItemSubstateIndex() == substateIndex)
				return true;
			return false;
		}
	
		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
	
		}
	}
}
