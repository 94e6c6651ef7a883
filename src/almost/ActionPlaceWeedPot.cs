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
			// Uses CanStart on the pot, the same test as the pickup action, not CanStop.
			return ((bo as WeedObject) != null && (bo as WeedObject).Pot.m_Movable.CanStart(player));
		}

		public override void StartAction (GameObject player, BO bo) {
			// Rechecked before dropping because the carried state may have changed.
			if (!IsAvailable(player, bo))
				return;
			base.StartAction(player, bo);

		if (m_Locomotion != null) {
			DropObject dropObject = m_Locomotion.GetAbility<DropObject>();
			if (dropObject != null) {
				dropObject.StartAbility ();
			}
		}
	}
	}
}
