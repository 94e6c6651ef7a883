/*
 * Pushes nearby non-player characters away while they overlap this character's trigger.
 * ValidateObject decides which detected objects count, and the base class stores them in
 * m_DetectedTriggerObjects. The ability can start once at least one is held. Each Update pushes
 * every held character and stops the ability when none are left. Stopping or disabling the ability
 * empties the list.
 */
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.Shared.Network;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Utility;

public class Push : DetectObjectAbilityBase
{
    public string PlayerTag = "Player";

    [SerializeField] protected bool m_Pushable;

    public override bool IsConcurrent { get { return true; } }
    public bool Pushable
    {
        get { return m_Pushable; }
        set { m_Pushable = value; }
    }

    protected override void SetEnabled(bool enabled)
    {
        base.SetEnabled(enabled);

        // Emptying the list on disable stops old entries from being pushed if the ability is
        // turned on again.
        if (!enabled && m_DetectedTriggerObjects != null)
        {
            m_DetectedTriggerObjectsCount = 0;
            for (int i = 0; i < m_MaxTriggerObjectCount; ++i)
            {
                m_DetectedTriggerObjects[i] = null;
            }
        }
    }

    protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
    {
        if (!base.ValidateObject(obj, raycastHit)) {
            return false;
        }

        // Searches upward from the object for the character that owns it, so a hit on a child
        // collider still finds its character.
        var collisionCharacter = obj != null? obj.GetCachedParentComponent<UltimateCharacterLocomotion>() : null;

        if(collisionCharacter != null)
        {
            // Allow characters to be pushed if they themselves can also be pushed...
            if (!collisionCharacter.CompareTag(PlayerTag)) {
                var push = collisionCharacter.GetAbility<Push>();
                // A character without a Push ability counts as pushable. One with Push counts only
                // if its Pushable flag is set. Objects with no character, and characters tagged
                // PlayerTag, are rejected.
                if (push == null || push.Pushable)
                {
                    return true;
                }
            }
        }
        
        return false;
    }
    public override bool CanStartAbility()
    {
        if (!base.CanStartAbility()) {
            return false;
        }

        // cannot start if there are no objects on the list
        if (m_DetectedTriggerObjectsCount < 1) {
            return false;
        }

        return true;
	}

    protected override void AbilityStarted()
    {
        base.AbilityStarted();
    }

    public override bool CanStopAbility()
    {

        if (base.CanStopAbility() && m_DetectedTriggerObjectsCount < 1)
        {
            return true;
        }

        return false;
    }

    public override void Update()
    {
        base.Update();

        if (m_DetectedTriggerObjectsCount < 1)
        {
            StopAbility();
        }
        
        for (int i = 0; i < m_DetectedTriggerObjectsCount; ++i)
        {
            PushCharacter(m_DetectedTriggerObjects[i]);
        }

    }

    protected override void AbilityStopped(bool force)
    {
        m_DetectedTriggerObjectsCount = 0;
        for (int i = 0; i < m_MaxTriggerObjectCount; ++i)
        {
            m_DetectedTriggerObjects[i] = null;
        }
            
        base.AbilityStopped(force);
    }

    private void PushCharacter(GameObject obj)
    {
        var otherChar = obj.GetCachedParentComponent<UltimateCharacterLocomotion>();
        // The offset points from the other character to this one. Negated, normalized and scaled
        // by 1.5, it pushes the other character away. Example: with this character at (0,0,0) and
        // the other at (2,0,0), the offset is (-2,0,0) and the force is (1.5,0,0).
        var offset = m_Transform.position - otherChar.transform.position;
		otherChar.AddForce(-offset.normalized * 1.5f);
    }

}
