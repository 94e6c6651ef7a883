/*
 * An interactable placed under a BO; it can be used while its parent BO is not picked up.
 * Interacting sends "OnInteract" to the character and then starts the character's LookAtObject
 * ability toward lookTransform. When that ability invokes its callback, a global "OnBoot" event
 * carries this computer and the character. StopInteracting clears the ability's target, and Shop
 * is read through the parent BO.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using almost;

public class Computer : MonoBehaviour, IInteractableTarget, IInteractableMessage, ILookAtTarget
{
	public BO parentBO;

	public string interactMessage;

    public Transform lookTransform;
    public Transform screenTransform;

    public Vector2 screenSize;

    public Transform LookAtTarget => lookTransform;

    public float bootSpeed;

    public Sprite background;

    public string AbilityMessage()
	{
		return interactMessage;
	}

    public bool CanInteract(GameObject character)
    {
        if (!parentBO.IsPickedUp)
        {
            return true;
        }
        return false;
    }

    public void Interact(GameObject character)
    {
        Debug.Log("Interact with pc");
        // Sent on the character, with the character and this computer's object as arguments.
        EventHandler.ExecuteEvent(character, "OnInteract", character, gameObject);
        var ability = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<LookAtObject>();
        if (ability != null)
        {
            // The boot event fires only through this callback, so a character without LookAtObject
            // never triggers "OnBoot".
            ability.StartAbility(LookAtTarget, () =>
            {
                EventHandler.ExecuteEvent("OnBoot", this, character);
            });
        }
    }

	public Shop Shop => parentBO.shop;

    public void StopInteracting(GameObject character)
    {
        var ability = character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<LookAtObject>();
        if (ability != null)
        {
            // Clearing the target is the only way this class ends the look; the ability itself is
            // not stopped here.
            ability.Target = null;
        }
    }
}
