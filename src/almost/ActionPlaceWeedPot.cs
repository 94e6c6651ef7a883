/*
 * Sets down a carried weed pot by starting the locomotion's drop ability, once the pot confirms it
 * can stop being carried.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Camera;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/PlaceObject")]
	public class ActionPlaceWeedPot : ActionBO
	{
		public override bool IsAvailable (GameObject player, BO bo) {
			// Asks the carried pot whether it can be set down where it is.
			return ((bo as WeedObject) != null && (bo as WeedObject).Pot.m_Movable.CanStop(player));
		}

		public override void StartAction (GameObject player, BO bo) {
			// Returns before the base action when the pot cannot be placed.
			if (!IsAvailable(player, bo))
				return;
			base.StartAction(player, bo);

		if (m_Locomotion != null) {
			DropObject dropObject = m_Locomotion.GetAbility<DropObject>();
			// Only the ability's presence is checked here, and then it is started directly.
			if (dropObject != null) {
				dropObject.StartAbility ();
			}
		}
	}
	}
}
