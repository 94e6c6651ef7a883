/*
 * An interactable that reports itself usable only while m_Character is null and shows "Sit Down"
 * as its message. Interacting starts the character's UseObject ability with the bench as target,
 * 0.1 seconds later through the scheduler.
 */
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Objects.ItemAssist;
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.UI;

public class Bench : MonoBehaviour, IInteractableTarget, IInteractableMessage
{
	private GameObject m_Character;

	public string AbilityMessage()
	{
		return "Sit Down";
	}

	public bool CanInteract(GameObject character)
	{
		if (m_Character == null)
		{
			return true;
		}
		return false;
	}

	public void Interact(GameObject character)
	{
		// The UseObject start is deferred by 0.1 seconds, so it runs after this interact call
		// returns rather than inside it.
		SchedulerBase.Schedule(0.1f, () =>
		{
			DelayedStart(character);
		});
	}

	private void DelayedStart(GameObject character)
	{
		// Requires the character to have an UltimateCharacterLocomotion with a UseObject ability,
		// since neither lookup is null-checked.
		character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<UseObject>().StartAbility(gameObject);
	}
}
