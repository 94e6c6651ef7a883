/*
 * Lets a dialogue trigger serve as a UCC interactable target: it always allows interaction, and
 * Interact fires the trigger's use handler for the interacting character, else the Player-tagged
 * object, else with no actor.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Traits;

namespace PixelCrushers.DialogueSystem.OpsiveUCCSupport
{
	public class DialogueSystemTriggerInteractableTarget : DialogueSystemTrigger, IInteractableTarget
	{

		private Transform m_player = null;

		private Transform player
		{
			get
			{
				// The tag search repeats on each read until a Player-tagged object is found.
				if (m_player == null)
				{
					var playerGo = GameObject.FindGameObjectWithTag("Player");
					if (playerGo != null) m_player = playerGo.transform;
				}
				return m_player;
			}
		}

		public bool CanInteract(GameObject character)
		{
			return true;
		}

		public void Interact(GameObject character)
		{
			if (character != null)
			{
				OnUse(character.transform);
			}
			else if (player != null)
			{
				OnUse(player.transform);
			}
			else
			{
				OnUse();
			}
		}

	}
}
