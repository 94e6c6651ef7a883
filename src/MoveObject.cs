using UnityEngine;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.Shared.Network;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Utility;

/// <summary>
/// Allows the character to iteract with the Movable object.
/// </summary>
public class MoveObject : DetectObjectAbilityBase
{
    /// <summary>
    /// Holds the candidate movable from validation onward, so only one object is handled at a time.
    /// </summary>
    public IMovable m_Movable;	// The movable object that's currently being moved.

    /// <summary>
    /// Checks to see if the ability can start.
    /// </summary>
    /// <returns>True if the ability can start.</returns>
    public override bool CanStartAbility()
    {
        // Can only move objects one at a time.
        if (!base.CanStartAbility()) {
            // Clears the candidate whenever the base check fails, so a stale object is not reused.
            m_Movable = null;
            return false;
        }

        // The candidate follows the object detected now, which a later trigger exit may have changed.
        if (m_DetectedObject != null) {
            m_Movable = m_DetectedObject.GetCachedComponent<IMovable>();
        }
        if (m_Movable == null || !m_Movable.CanStart(m_GameObject)) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Should the specified object be validated to see if the ability can be started?
    /// </summary>
    /// <param name="obj">The object to validate.</param>
    /// <returns>True if the object should be validated.</returns>
    protected override bool ValidateObject(GameObject obj, RaycastHit? fromTrigger)
    {
        if (!base.ValidateObject(obj, fromTrigger)) {
            return false;
        }
        if (IsActive && m_Movable != null) {
            // Once a movable is held, only that same object validates.
            return m_Movable.m_GameObject == obj;
        } else if ((m_Movable = obj.GetCachedComponent<IMovable>()) != null) {
            // Only one movable object can be moved at a time.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts moving the object.
    /// </summary>
    protected override void AbilityStarted()
    {
        base.AbilityStarted();
        m_Movable.StartMove(m_GameObject, false);
    }

    /// <summary>
    /// Update the ability after all other logic has been executed.
    /// </summary>
    public override void LateUpdate()
    {
        base.LateUpdate();

		// Runs after other updates so the object follows the final look position for the frame.
		if (m_Movable == null || !m_Movable.isMoving)
            return;

        // The object is pulled toward the look source and faces the look direction.
        var targetPosition = m_LookSourceTransform.position;
        var lookDirection = m_LookSource.LookDirection(true);

        // Notify the object that it should move.
        m_Movable.MoveTo(targetPosition, lookDirection);
    }

    /// <summary>
    /// Can the ability be stopped?
    /// </summary>
    /// <returns>True if the ability can be stopped.</returns>
    public override bool CanStopAbility()
    {
        // The movable can veto stopping.
        return base.CanStopAbility() && m_Movable.CanStop(m_GameObject);
    }

    /// <summary>
    /// The ability has been stopped.
    /// </summary>
    protected override void AbilityStopped(bool force)
    {
        base.AbilityStopped(force);
        // Notify the object that it should stop moving.
        m_Movable.StopMove(m_GameObject, force);
        // Cleared after StopMove so the next detection can pick any object.
        m_Movable = null;
    }
}
