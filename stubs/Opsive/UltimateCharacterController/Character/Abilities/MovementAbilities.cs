// Stand-in for Opsive's Interact, MoveTowards, Die, Drive/IDriveSource and AbilityStarter: the abilities' state and events, with no animation or physics; the driver is carried by the vehicle's transform.
using System;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    public class Interact : DetectObjectAbilityBase
    {
        protected Interactable m_Interactable;

        protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            if (!base.ValidateObject(obj, raycastHit)) return false;
            m_Interactable = obj.GetComponent<Interactable>();
            return m_Interactable != null && m_Interactable.CanInteract(m_GameObject);
        }

        /// <summary>
        /// The interaction runs at once and the ability stops in the same call, whereas the real
        /// ability waits for an animation event or a delay before interacting.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            if (m_Interactable != null) m_Interactable.Interact(m_GameObject);
            StopAbility();
        }
    }

    public class MoveTowards : Ability
    {
        protected MoveTowardsLocation[] m_StartLocations;
        protected Ability m_OnArriveAbility;
        protected MoveTowardsLocation m_StartLocation;

        public bool IndependentStartLocation { get; set; }
        public Ability OnArriveAbility => m_OnArriveAbility;
        public override bool IsConcurrent => true;

        public bool StartMoving(MoveTowardsLocation[] startLocations, Ability onArriveAbility)
        {
            m_StartLocations = startLocations;
            m_OnArriveAbility = onArriveAbility;
            // Only the first location is taken, not the nearest valid one as in the real ability.
            m_StartLocation = startLocations != null && startLocations.Length > 0 ? startLocations[0] : null;
            return StartAbility();
        }

        /// <summary>
        /// The character is placed on the location at once and the ability ends, whereas the real
        /// ability moves the character there over several frames.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            if (m_StartLocation != null) m_CharacterLocomotion.SetPositionAndRotation(m_StartLocation.TargetPosition, m_StartLocation.TargetRotation);
            StopAbility();
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            var next = m_OnArriveAbility;
            m_OnArriveAbility = null;
            if (!force && next != null && !next.IsActive) next.StartAbility();
        }
    }

    public class Jump : Ability
    {
        [SerializeField] protected float m_Force = 0.2f;
        public float Force { get => m_Force; set => m_Force = value; }
        public override bool CanStartAbility() => base.CanStartAbility() && m_CharacterLocomotion.Grounded;
        /// <summary>
        /// The force is added once and the ability stops immediately, while the real Jump stays
        /// active through the airborne phase until the character lands.
        /// </summary>
        protected override void AbilityStarted() { base.AbilityStarted(); m_CharacterLocomotion.AddForce(m_CharacterLocomotion.Up * m_Force); StopAbility(); }
    }

    public class Die : Ability
    {
        public override void Awake()
        {
            base.Awake();
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
            EventHandler.RegisterEvent(m_GameObject, "OnRespawn", OnRespawn);
        }

        protected virtual void OnDeath(Vector3 position, Vector3 force, GameObject attacker) => StartAbility();
        protected virtual void OnRespawn() => StopAbility(true);

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
            EventHandler.UnregisterEvent(m_GameObject, "OnRespawn", OnRespawn);
        }
    }

    public class Drive : DetectObjectAbilityBase
    {
        protected enum DriveState { Enter, Drive, Exit }

        [SerializeField] protected bool m_TeleportEnterExit;
        [SerializeField] protected float m_MoveSpeed = 1f;
        protected IDriveSource m_DriveSource;
        protected DriveState m_DriveState;
        protected Transform m_ParentTransform;

        public IDriveSource DriveSource => m_DriveSource;
        public bool TeleportEnterExit { get => m_TeleportEnterExit; set => m_TeleportEnterExit = value; }

        protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            if (!base.ValidateObject(obj, raycastHit)) return false;
            var source = obj.GetCachedParentComponent<IDriveSource>();
            if (source == null) return false;
            m_DriveSource = source;
            return true;
        }

        // Starts only on the detected object while its validation still accepts it (a vehicle taken since is refused).
        public override bool CanStartAbility() => base.CanStartAbility() && ValidateObject(m_DetectedObject, null);

        // The character rides along: parented to the driver location (or the vehicle) while the ability is active.
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            m_DriveState = DriveState.Enter;
            m_ParentTransform = m_Transform.parent;
            if (m_DriveSource != null) m_Transform.SetParent(m_DriveSource.DriverLocation != null ? m_DriveSource.DriverLocation : m_DriveSource.Transform);
            m_DriveSource?.EnterVehicle(m_GameObject);
        }

        protected virtual void OnEnteredVehicle()
        {
            m_DriveState = DriveState.Drive;
            m_DriveSource?.EnteredVehicle(m_GameObject);
            EventHandler.ExecuteEvent(m_GameObject, "OnCharacterEnteredVehicle");
        }

        // A plain stop only begins the exit (WillTryStopAbility); OnExitedVehicle ends the ride with a forced stop.
        public override bool CanStopAbility() => false;

        public override void WillTryStopAbility()
        {
            if (m_DriveState != DriveState.Drive) return;
            m_DriveState = DriveState.Exit;
            m_DriveSource?.ExitVehicle(m_GameObject);
        }

        protected virtual void OnExitedVehicle()
        {
            m_DriveSource?.ExitedVehicle(m_GameObject);
            EventHandler.ExecuteEvent(m_GameObject, "OnCharacterExitedVehicle");
            StopAbility(true);
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            m_Transform.SetParent(m_ParentTransform);
            m_DriveSource = null;
        }
    }
}

namespace Opsive.UltimateCharacterController.Character.Abilities.Starters
{
    [Serializable]
    public abstract class AbilityStarter
    {
        protected Ability m_Ability;
        public virtual void Initialize(Ability ability) => m_Ability = ability;
        public abstract bool CanInputStartAbility(PlayerInput playerInput);
        public virtual void AbilityStarted() { }
        public virtual void AbilityStopped() { }
        public virtual void OnDestroy() { }
    }
}

namespace Opsive.UltimateCharacterController.Character.Abilities.AI
{
    public abstract class PathfindingMovement : Ability
    {
        protected Vector2 m_InputVector;
        protected Vector3 m_DeltaRotation;
        public Vector2 InputVector => m_InputVector;
        public Vector3 DeltaRotation => m_DeltaRotation;
        public override bool IsConcurrent => true;
        public virtual bool SetDestination(Vector3 target) => false;
        public virtual Vector3 GetDestination() => Vector3.zero;
        public virtual bool HasArrived => true;
        public virtual void Stop() { }
    }

    public class NavMeshAgentMovement : PathfindingMovement
    {
        [SerializeField] protected bool m_AllowMovementInAir;
        protected UnityEngine.AI.NavMeshAgent m_NavMeshAgent;

        public override void Awake()
        {
            base.Awake();
            m_NavMeshAgent = m_GameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
        }

        /// <summary>
        /// This only hands the target to the NavMeshAgent and starts the ability if it is inactive;
        /// this class never fills InputVector or DeltaRotation, which the real ability derives from
        /// the agent's path on each update.
        /// </summary>
        public override bool SetDestination(Vector3 target)
        {
            if (m_NavMeshAgent == null) return false;
            if (!IsActive) StartAbility();
            return m_NavMeshAgent.SetDestination(target);
        }

        public override Vector3 GetDestination() => m_NavMeshAgent != null ? m_NavMeshAgent.destination : Vector3.zero;
        protected virtual bool UpdateOffMeshLink() { m_NavMeshAgent?.CompleteOffMeshLink(); return true; }
    }
}
