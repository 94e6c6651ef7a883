/*
 * A concurrent ability that, on start, moves the character to the nearest nav mesh point within 5
 * units, raised 0.1 units and keeping its rotation, and then stops itself at once.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;
using UnityEngine.AI;

public class Teleport : Ability
{
    public override bool IsConcurrent => true;

    protected override void AbilityStarted()
    {
        base.AbilityStarted();

        // If no nav mesh point lies within 5 units, the character stays where it is.
        if (NavMesh.SamplePosition(m_Transform.position, out var hit, 5, NavMesh.AllAreas))
        {
            m_CharacterLocomotion.SetPositionAndRotation(hit.position + Vector3.up * .1f, m_Transform.rotation);
        }

        // Stops in every case, so the ability lasts only for its start.
        StopAbility();
    }
}
