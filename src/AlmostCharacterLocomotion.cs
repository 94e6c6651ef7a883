/*
 * Extends the character locomotion so that a character with a NavMeshAgent is treated as an NPC,
 * whose height is taken from the agent every frame. Such an NPC can switch into a lightweight
 * mode. In that mode its own Update runs the locomotion, animator, rotation, motor and position
 * steps directly, and the base position-and-rotation update is skipped. Switching back registers
 * it again with the KinematicObjectManager and restores animator culling, IK and the motor
 * acceleration saved at Awake. Characters without an agent keep the base behaviour apart from that
 * override.
 */
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;
using UnityEngine.AI;

public class AlmostCharacterLocomotion : UltimateCharacterLocomotion
{
    /// <summary>
    /// Set only in CheckIfNPC, when a NavMeshAgent is found; it gates both Update and OnDespawn.
    /// </summary>
    bool isNPC;

    public bool lightWeight = false;

    NavMeshAgent navAgent;

    Animator m_Anim;
    CharacterIK ik;
    Vector3 motorAcceleration;

    protected override void Awake()
    {
        // Runs before base.Awake, so the agent, animator, IK and motor acceleration are cached
        // from the values present at that point.
        CheckIfNPC();

        base.Awake();
    }

    private void CheckIfNPC()
    {
        navAgent = GetComponent<NavMeshAgent>();
        if (navAgent != null)
        {
            isNPC = true;
            m_Anim = GetComponent<Animator>();
            ik = GetComponent<CharacterIK>();
            // This saved value is what SetLightweight(false) writes back.
            motorAcceleration = MotorAcceleration;
        }
    }

    Vector3 yPos;
    /// <summary>
    /// The current transform position with only its height swapped for the agent's next position
    /// height. For example, a transform at (3, 1, 4) with an agent nextPosition y of 0.5 gives (3,
    /// 0.5, 4). The result is rebuilt in yPos on every get.
    /// </summary>
    Vector3 VerticalPosition
    {
        get
        {
            yPos = transform.position;
            yPos.y = navAgent.nextPosition.y;
            return yPos;
        }
    }

    private void Update()
    {
        if (!isNPC)
        {
            return;
        }

        // Applied to every NPC, lightweight or not, before the lightweight check returns early.
        transform.position = VerticalPosition;

        if (!lightWeight)
        {
            return;
        }

        // The order is locomotion, animator, rotation computed then applied, then motor throttle
        // and position computed. The position is applied only when the object and agent are active
        // and the agent is on the nav mesh or an off-mesh link.
        UpdateUltimateLocomotion();
        UpdateAnimator();
        UpdateRotation();
        ApplyRotation();
        UpdateMotorThrottle();
        UpdatePosition();

        if (gameObject.activeInHierarchy && navAgent.isActiveAndEnabled)
        {
            if (navAgent.isOnNavMesh || navAgent.isOnOffMeshLink)
            {
                ApplyPosition();
            }
        }
        // A lightweight NPC is forced to count as grounded at the end of every frame.
        m_Grounded = true;
    }

    /// <summary>
    /// While lightweight, the base per-frame movement is skipped because Update performs those
    /// steps itself.
    /// </summary>
    protected override void UpdatePositionAndRotation()
    {
        if (!lightWeight)
        {
            base.UpdatePositionAndRotation();
        }
    }

    /// <summary>
    /// Returns early when the mode is unchanged, so registration and unregistration are never
    /// repeated. It relies on m_Anim and ik, which CheckIfNPC sets only for NPCs.
    /// </summary>
    public void SetLightweight(bool lw)
    {
        if (lw == lightWeight)
        {
            return;
        }

        lightWeight = lw;
        if (lightWeight == false)
        {
            KinematicObjectIndex = KinematicObjectManager.RegisterCharacter(this);
            m_Anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            ik.enabled = true;
            MotorAcceleration = motorAcceleration;
        }
        else
        {
            KinematicObjectManager.UnregisterCharacter(KinematicObjectIndex);
            // After unregistering, -1 marks the character as having no kinematic object slot.
            KinematicObjectIndex = -1;
            m_Anim.cullingMode = AnimatorCullingMode.CullCompletely;
            ik.enabled = false;
            UpdateGroundState(true);
            m_Grounded = true;
            MotorAcceleration = (motorAcceleration * 1);
        }
    }

    public void OnDespawn()
    {
        if (!isNPC)
        {
            return;
        }

        // Only NPCs reach this point; the agent is disabled, and then any Push ability is
        // force-stopped.
        navAgent.enabled = false;

        Push push = GetAbility<Push>();
        if(push != null)
        {
            push.StopAbility(true);
        }
    }
}
