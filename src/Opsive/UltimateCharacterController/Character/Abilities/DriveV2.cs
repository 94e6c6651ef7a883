/*
 * Lets a character enter and drive an IDriveSource vehicle, then leave it again. Entry is refused
 * while the CarryObject ability is active or while the source already has a character. Start and
 * stop each schedule a delayed enter or exit callback. On stop, an exit point is worked out from a
 * valid start location, an optional downward raycast and a NavMesh snap. UpdatePosition then moves
 * the character by AbilityMotor, toward the driver seat while driving or toward the exit point
 * once the animator event sets m_MovingToExit.
 */
namespace Opsive.UltimateCharacterController.Character.Abilities
{
    using almost;
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Character.Abilities.Items;
    using Opsive.UltimateCharacterController.Events;
    using Opsive.UltimateCharacterController.Objects.CharacterAssist;
    using Opsive.UltimateCharacterController.Traits.Damage;
    using Opsive.UltimateCharacterController.Utility;
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// Allows the character to drive a vehicle.
    /// </summary>
    [DefaultInputName("Action")]
    [DefaultState("Drive")]
    [DefaultStartType(AbilityStartType.ButtonDown)]
    [DefaultStopType(AbilityStopType.ButtonToggle)]
    [DefaultAllowPositionalInput(false)]
    [DefaultAllowRotationalInput(false)]
    [DefaultUseRootMotionPosition(AbilityBoolOverride.True)]
    [DefaultUseRootMotionRotation(AbilityBoolOverride.True)]
    [DefaultUseGravity(AbilityBoolOverride.False)]
    [DefaultDetectHorizontalCollisions(AbilityBoolOverride.False)]
    [DefaultDetectVerticalCollisions(AbilityBoolOverride.False)]
    [DefaultAbilityIndex(14)]
    [DefaultEquippedSlots(0)]
    [AllowDuplicateTypes]
    public class DriveV2 : Drive
    {
        /// <summary>
        /// Delay handed to the scheduler before OnEnteredVehicle runs. OnEnteredVehicle ignores a
        /// second call once the state is already Drive.
        /// </summary>
        [SerializeField] protected float m_EnterDelay = 2;
        [SerializeField] protected float m_ExitDelay = 2;
        /// <summary>
        /// When set, the exit point is snapped to a hit from a 2-unit downward ray cast from 1 unit
        /// above it. A hit also narrows the NavMesh search radius from 50 to 1.
        /// </summary>
        [SerializeField] protected bool m_RaycastExitLoc;
        [SerializeField] protected LayerMask m_RaycastLayers;

        /// <summary>
        /// Holds the teleport setting read in Awake. StartAbility can override m_TeleportEnterExit
        /// for one use, and this value restores it on entering and on stop.
        /// </summary>
        private bool IsTeleport { get; set; } //ADDED

        private CarryObject m_Carry;
        private Animator m_Animator;
        private ScheduledEventBase exitEvent;
        private ScheduledEventBase enterEvent;
        private bool m_MovingToExit;
        private static int s_ActionID = Animator.StringToHash("ActionID");
        /// <summary>
        /// Gravity direction captured before start and written back on exit and stop.
        /// </summary>
        private Vector3 m_GavityOriginal;
        /// <summary>
        /// Vector3.zero here means there is no exit target, and UpdatePosition skips exit movement
        /// in that case.
        /// </summary>
        private Vector3 exitPosition;

        public override float AbilityFloatData
        {
            // Reports the vertical axis of raw input as the ability's float data.
            get { return m_CharacterLocomotion.RawInputVector.y; }
        }

        #region Unity events overrides
        public override void Awake()
        {
            base.Awake();

            // Paired with the unregister in OnDestroy. The animator event only flags the start of
            // exit movement.
            EventHandler.RegisterEvent(m_GameObject, "OnAnimatorExitingVehicle", OnExitingVehicle);

            m_Animator = m_GameObject.GetCachedComponent<Animator>();
            // Null when the character has no CarryObject ability, which CanStartAbility allows
            // for.
            m_Carry = m_CharacterLocomotion.GetAbility<CarryObject>();

            IsTeleport = m_TeleportEnterExit; //ADDED
        }
        #endregion
        protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            if (base.ValidateObject(obj, raycastHit) == false)
            {
                return false;
            }

            // Caches the source for later use. A source is rejected when it has no IDriveSource or
            // already has a character, which stops two drivers sharing one vehicle.
            m_DriveSource = obj.GetCachedParentComponent<IDriveSource>();

            //ADDED : If driver present cannot enter.

            if (m_DriveSource == null || m_DriveSource.Character != null)
                return false;

            this.AbilityMessageText = m_DriveSource.UseMessage; //ADDED

            return true;
        }

        public override bool CanStartAbility()
        {
            if (m_Carry != null && m_Carry.IsActive) // don't drive if carrying
            {
                return false;
            }

            return base.CanStartAbility();
        }

        /// <summary>
        /// Starts the ability from code with a chosen source. The isTeleport override lasts until
        /// OnEnteredVehicle or AbilityStopped restores IsTeleport.
        /// </summary>
        public void StartAbility(IDriveSource driveSource, bool isTeleport = false)
        {
            m_DriveSource = driveSource;
            m_TeleportEnterExit = isTeleport;
            m_CharacterLocomotion.TryStartAbility(this, true, true);

        }


        public override bool AbilityWillStart()
        {
            if (base.AbilityWillStart()) // will start
            {
                // Notifies the vehicle's object only when the base check passes.
                EventHandler.ExecuteEvent(m_DriveSource.GameObject, "OnApproachingDriveable");
            }

            // Captured whatever the result, so a later stop always has a value to restore.
            m_GavityOriginal = m_CharacterLocomotion.GravityDirection; //ADDED

            return base.AbilityWillStart();
        }

        protected override void AbilityStarted() //MOD
        {
            // Clears exit state left from an earlier drive so that UpdatePosition does not move
            // toward an old point.
            exitPosition = Vector3.zero;
            m_MovingToExit = false;

            m_Animator.SetInteger(s_ActionID, m_DriveSource.AnimatorActionID);

            // Cancels any pending enter callback so that a restart schedules only one.
            if (enterEvent != null) SchedulerBase.Cancel(enterEvent);
            enterEvent = SchedulerBase.Schedule(m_EnterDelay, OnEnteredVehicle);

            base.AbilityStarted();
        }


        protected override void OnEnteredVehicle()
        {
            // Guards against entering twice, whether from the scheduled callback or another path.
            if (m_DriveState == DriveState.Drive)
            {
                return;
            }

            if (enterEvent != null) SchedulerBase.Cancel(enterEvent);

            base.OnEnteredVehicle();
            m_TeleportEnterExit = IsTeleport; //ADDED
        }

        public override void WillTryStopAbility() //MOD
        {
            // Outside the Drive state nothing is computed and the base is not called.
            if (m_DriveState != DriveState.Drive)
            {
                return;
            }

            m_CharacterLocomotion.GravityDirection = m_GavityOriginal; //ADDED

            // Falls back to the current position when no valid start location is found.
            exitPosition = m_Transform.position;
            Opsive.UltimateCharacterController.Objects.CharacterAssist.MoveTowardsLocation moveTowardsLocation = base.GetValidStartLocation(false);
            if (moveTowardsLocation != null)
            {
                exitPosition = moveTowardsLocation.TargetPosition;
            }

            // Make sure the player is not placed inside a collider.
            RaycastHit hit;
            bool raycast = false;
            if (m_RaycastExitLoc && Physics.Raycast(exitPosition + Vector3.up * 1, Vector3.down, out hit, 2, m_RaycastLayers, QueryTriggerInteraction.Ignore))
            {
                raycast = true;
                exitPosition = hit.point;
            }

            // A point on the NavMesh within the radius replaces the exit point. For example, after
            // a raycast hit only 1 unit of search is allowed, otherwise 50.
            if (NavMesh.SamplePosition(exitPosition, out var info, raycast ? 1 : 50, NavMesh.AllAreas))
            {
                exitPosition = info.position;
            }

            if (exitEvent != null) SchedulerBase.Cancel(exitEvent);
            // Runs OnExitedVehicle after m_ExitDelay. AbilityStopped cancels it if the ability
            // ends first.
            exitEvent = SchedulerBase.Schedule(m_ExitDelay, OnExitedVehicle);

            base.WillTryStopAbility();

            // Teleporting places the character at the exit point at once, and UpdatePosition then
            // does no movement.
            if (m_TeleportEnterExit)
                m_CharacterLocomotion.SetPosition(exitPosition);
        }


        public override void UpdatePosition()
        {
            // If teleporting or not at driver position remain unmoved.
            if ((m_DriveState != DriveState.Drive && m_DriveState != DriveState.Exit) || m_TeleportEnterExit || m_DriveSource.DriverLocation == null)
            {
                return;
            }

            // Clears throttle so that only AbilityMotor moves the character during drive and exit.
            m_CharacterLocomotion.MotorThrottle = Vector3.zero; //ADDED

            Vector3 moveTowards = Vector3.zero;

            if (m_DriveState == DriveState.Exit && exitPosition != Vector3.zero && m_MovingToExit) //ADDED
            {
                // Each update moves at most m_MoveSpeed. For example, with an exit 3 units away
                // and a speed of 0.1, the step is 0.1 toward it.
                moveTowards = Vector3.MoveTowards(m_Transform.position, exitPosition, m_MoveSpeed) - m_Transform.position;

                // Within 0.05 units the motor and exit state are cleared, so later updates do
                // nothing more.
                if (Vector3.Distance(m_Transform.position, exitPosition) < 0.05f) 
                {
                    m_CharacterLocomotion.AbilityMotor = Vector3.zero;
                    exitPosition = Vector3.zero;
                    m_MovingToExit = false;
                    return;
                }
            }
            else if (m_DriveState == DriveState.Drive)
            {
                moveTowards = Vector3.MoveTowards(m_Transform.position, m_DriveSource.DriverLocation.position, m_MoveSpeed) - m_Transform.position;
            }

            // Divides the wanted displacement by the time-scale and frame-delta factors to get the
            // motor value that produces that displacement.
            m_CharacterLocomotion.AbilityMotor = moveTowards / (m_CharacterLocomotion.TimeScaleSquared * Time.timeScale * TimeUtility.FramerateDeltaTime);

        }


        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            // Restores teleport, exit and gravity state so the next start begins clean, even on a
            // forced stop.
            m_TeleportEnterExit = IsTeleport; //ADDED
            exitPosition = Vector3.zero; //ADDED
            if (exitEvent != null) SchedulerBase.Cancel(exitEvent);
            m_CharacterLocomotion.GravityDirection = m_GavityOriginal;//ADDED

            m_CharacterLocomotion.AbilityMotor = Vector3.zero;
            // Levels the character by zeroing pitch and roll while keeping its yaw.
            if (m_CharacterLocomotion.transform.rotation.eulerAngles.x != 0 || m_CharacterLocomotion.transform.rotation.eulerAngles.z != 0)
            {
                m_CharacterLocomotion.SetRotation(Quaternion.Euler(new Vector3(0, m_CharacterLocomotion.transform.rotation.eulerAngles.y, 0)), true);
            }
        }

        protected virtual void OnExitingVehicle()
        {
            // Raised by the animator event, this flag lets UpdatePosition start moving toward
            // exitPosition.
            m_MovingToExit = true;
        }


        protected override void OnExitedVehicle()
        {
            base.OnExitedVehicle();
        }

        #region Events
        /// <summary>
        /// Removes the animator events.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            EventHandler.UnregisterEvent(m_GameObject, "OnAnimatorExitingVehicle", OnExitingVehicle);
        }

        #endregion
    }
}
