/*
 * Switches the carry ability between place mode and normal carrying for a movable object.
 */
using Opsive.UltimateCharacterController.Character;
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/SetCarryMode")]
	public class ActionSetPlaceMode : ActionBO
	{
		public bool isPlace;

		public override bool IsAvailable (GameObject player, BO bo) {
			
			if(bo.m_Movable != null) {
				// Entering place mode needs a carried object whose MovableCarry does not block
				// placement; leaving it needs an object in the Moving state.
				if (isPlace &&
				bo.m_Movable.moveState == MovableBase.MoveState.Carried)
				{
					MovableCarry movableCarry = bo.m_Movable as MovableCarry;
					if (!movableCarry.BlockPlacement)
						return true;
				} else if (!isPlace &&
				bo.m_Movable.moveState == MovableBase.MoveState.Moving)
					return true;
			}

			return false;
		}

		public override void StartAction (GameObject player, BO bo) {
			base.StartAction(player, bo);
			
			// Both branches fetch CarryObject, and the flag passed always equals isPlace.
			if (m_Locomotion != null) {
				if (isPlace)
					m_Locomotion.GetAbility<CarryObject> ().SetPlaceMode (true);
				else
					m_Locomotion.GetAbility<CarryObject>().SetPlaceMode(false);
			}
		}
	}
}
