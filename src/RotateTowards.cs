/*
 * An ability that turns the character about its own up axis toward a look position on each
 * rotation update. By default that is the look source's own position; after StartAbility(Vector3,
 * float) it is a fixed point, held until the ability stops. The look source is taken from the
 * locomotion at Awake and replaced whenever "OnCharacterAttachLookSource" fires. The result is
 * written back as the locomotion's DeltaRotation.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;

public class RotateTowards : Ability
{
    public float RotateSpeed;
    private ILookSource m_LookSource;
    private Vector3 targetPosition;
    private bool overrideLookSource;

    public override void Awake()
    {
        base.Awake();
        Opsive.Shared.Events.EventHandler.RegisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        m_LookSource = m_CharacterLocomotion.LookSource;
    }

    private void OnAttachLookSource(ILookSource lookSource)
    {
        m_LookSource = lookSource;
    }
    public void StartAbility(Vector3 position, float rotateSpeed)
    {
        // Fields are set before StartAbility, so the first rotation update already uses the fixed
        // point and speed.
        RotateSpeed = rotateSpeed;
        targetPosition = position;
        overrideLookSource = true;
        StartAbility();
    }

    public override void UpdateRotation()
    {
        // Without a look source the existing DeltaRotation is left untouched.
        if (m_LookSource == null)
        {
            return;
        }

        var lookDirection = m_LookSource.LookDirection(overrideLookSource ? targetPosition : m_LookSource.LookPosition(), true, m_CharacterLayerManager.IgnoreInvisibleCharacterLayers, false);

        // Determine the rotation, normalize all of the angles to be relative to the character.
        var characterDesiredRotation = m_Transform.rotation * Quaternion.Euler(m_CharacterLocomotion.DeltaRotation);
        // The direction is expressed relative to the rotation the character will have after this
        // frame's delta, so zeroing y removes pitch relative to the character's own up.
        var normalizedLookDirection = MathUtility.InverseTransformDirection(lookDirection, characterDesiredRotation);
        normalizedLookDirection.y = 0; // The character shouldn't look up or down.
        // Rebuilds a rotation around the character's up. The slerp that follows moves RotateSpeed
        // × deltaTime of the way; for example, a speed of 5 at 60 fps covers about 8% of the
        // remaining angle each frame.
        var normalizedLookRotation = Quaternion.LookRotation(MathUtility.TransformDirection(normalizedLookDirection, characterDesiredRotation), characterDesiredRotation * Vector3.up);
        // With no RotateSpeed set (a plain StartAbility) the character turns fully at once.
        if (RotateSpeed > 0) { normalizedLookRotation = Quaternion.Slerp(characterDesiredRotation, normalizedLookRotation, RotateSpeed * Time.deltaTime); }

        // Set the delta.
        m_CharacterLocomotion.DeltaRotation = (Quaternion.Inverse(m_Transform.rotation) * normalizedLookRotation).eulerAngles;
    }

    protected override void AbilityStopped(bool force)
    {
        base.AbilityStopped(force);

        // Clearing the override means a later plain StartAbility follows the look source again.
        overrideLookSource = false;
    }
}
