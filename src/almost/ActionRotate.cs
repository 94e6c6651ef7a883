/*
 * Offers rotation for movable objects that allow it; starting the action runs only the base
 * action.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/RotateObject")]
	public class ActionRotate : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
            return (bo.m_Movable != null && bo.m_Movable.canRotate);
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
		}
	}
}
