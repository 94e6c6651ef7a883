using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Input;
using Opsive.Shared.Game;
using Opsive.Shared.Events;

/// <summary>
/// Concurrent ability that broadcasts OnCancel and stops UseObject. It can also fire automatically
/// on death.
/// </summary>
public class CancelInteract : Ability
{
    public bool cancelOnDeath;

    private UseObject useObject;

    public override bool IsConcurrent { get { return true; } }

    public override void Awake()
    {
		base.Awake();

		useObject = GetAbility<UseObject>();

		// Registration depends on cancelOnDeath at Awake. Changing the flag later leaves
		// registration and OnDestroy unregistration mismatched.
		if (cancelOnDeath) {
			EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
		}
    }

	void OnDeath(Vector3 arg1, Vector3 arg2, GameObject arg3) {

		// This is a global event, not one sent to this character's object.
		EventHandler.ExecuteEvent("OnCancel");
	}

    /// <summary>
    /// Can the ability be started?
    /// </summary>
    /// <returns>True if the ability can be started.</returns>
    public override bool CanStartAbility()
    {
       return base.CanStartAbility();
    }

    /// <summary>
    /// The ability has started.
    /// </summary>
    protected override void AbilityStarted()
    {
        base.AbilityStarted();

		EventHandler.ExecuteEvent("OnCancel");

		useObject?.StopAbility();
    }

	// Unregister the events when the object is destroyed.
	public override void OnDestroy()
	{
		base.OnDestroy();

		if (cancelOnDeath) {
			EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
		}
	}
}
