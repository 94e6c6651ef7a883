using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using Opsive.UltimateCharacterController.Objects;
using Opsive.UltimateCharacterController.StateSystem;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Rideable vehicle. Taken reserves it against seat triggers from approach until exit, and
    /// Character holds the current rider or null.
    /// </summary>
    public class Driveable:MonoBehaviour, IDriveSource
    {
        // Inspector Properties.
        [Tooltip("A reference to the colliders that should be disabled when the character enters the car.")]
        [UnityEngine.Serialization.FormerlySerializedAs("m_Colliders")]
        [SerializeField] 
        protected GameObject[] m_DisableColliders;
        [Tooltip("The location that the character drives from.")]
        [SerializeField] protected Transform m_DriverLocation;
        [SerializeField] protected int m_ActionID;
        public string m_UserMessage="Ride";
        public string m_State;
        public ActionBase stopAction;
        public bool disableCollidersOnApproach;

        // Public properties
        public GameObject GameObject { get { return m_GameObject; } }
        public Transform Transform { get { return m_Transform; } }    
        public Transform DriverLocation { get { return m_DriverLocation; } }
        public int AnimatorID { get { return 0; } }
        public int AnimatorActionID { get { return m_ActionID; } set { m_ActionID = value; } }
        public string UseMessage { get { return m_UserMessage; } }
        public GameObject Character { get; set; }
        public uint ObjectID { get { return gameObject.GetCachedComponent<ObjectIdentifier>().ID; } }
        public bool Taken { get;set; }

        private GameObject m_GameObject;
        private Transform m_Transform;
        private Animator m_Animator;
        private Rigidbody m_Rigidbody;
        private Collider[] m_IgnoreColliders;
        private DriveableUserControl m_UserControl;
        private DriveableAudio m_Audio;
        private AnimatorMonitor m_CharacterAnimatorMonitor;
        private int m_HorizontalInputID;
        private int m_ForwardInputID;
        private bool m_OpenedDoor;

        /// <summary>
        /// Initialize the default values.
        /// </summary>
        private void Awake()
        {
            m_GameObject = gameObject;
            m_Transform = transform;
            m_Animator = GetComponent<Animator>();
            m_Rigidbody = GetComponent<Rigidbody>();
            // Gathered before EnableDisableCar runs, so child objects that are inactive at this
            // point are left out of the ignore list.
            m_IgnoreColliders = m_GameObject.GetComponentsInChildren<Collider>();
            m_UserControl = GetComponent<DriveableUserControl>();
            m_Audio = GetComponent<DriveableAudio>();
            m_HorizontalInputID = Animator.StringToHash("HorizontalInput");

            // Remove the control at the start of the game.
            EnableDisableCar(false);

            // Reserve the vehicle when a character approaches it.
            EventHandler.RegisterEvent(gameObject, "OnApproachingDriveable", OnApproach);

            Taken = false;
        }

        /// <summary>
        /// Reserves the vehicle. Colliders switched off here stay off until EnterVehicle has set up
        /// the ignore pairs.
        /// </summary>
        private void OnApproach()
        {
            Taken = true;
            if(disableCollidersOnApproach)
                for (int i = 0; i < m_IgnoreColliders.Length; ++i)
                {
                    m_IgnoreColliders[i].enabled=false;
                }
        }

        /// <summary>
        /// Disables the controls, AI, and colliders.
        /// </summary>
        /// <param name="enable">Should the car be enabled?</param>
        private void EnableDisableCar(bool enable)
        {
            // Prevent the car from moving when not being driven but maintain the ability to affect the world. ex: hit a door.
            enabled = enable;
            if (m_UserControl != null)
            {
                m_UserControl.enabled = enable;
            }

            // Prevent the player from hearing the car sounds when they are driving away.
            if (m_Audio != null)
            {
                m_Audio.enabled = enable;
            }

            // The objects are deactivated while the character drives the car.
            for (int i = 0; i < m_DisableColliders.Length; ++i)
            {
                // Inverse of enable: these objects are active only while nobody drives.
                m_DisableColliders[i].SetActive(!enable);
            }
        }

        public void EnterVehicle(GameObject character)
        {
            // An empty m_State applies no state. The same state is cleared in ExitedVehicle.
            if (!string.IsNullOrEmpty(m_State))
            {
                StateManager.SetState(character, m_State, true);
            }

            // The character shouldn't collide with the car.
            var characterLocomotion = character.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
            // Every vehicle collider is paired with every character collider. ExitedVehicle undoes
            // the same pairs.
            for (int i = 0; i < m_IgnoreColliders.Length; ++i)
            {
                for (int j = 0; j < characterLocomotion.ColliderCount; ++j)
                {
                    Physics.IgnoreCollision(m_IgnoreColliders[i], characterLocomotion.Colliders[j]);
                }
            }
            // Non-colliders should still be ignored.
            characterLocomotion.AddIgnoredColliders(m_IgnoreColliders);
            // Re-enabled only after the pairs are ignored, so the colliders come back without
            // touching the rider.
            if (disableCollidersOnApproach)
                for (int i = 0; i < m_IgnoreColliders.Length; ++i)
                {
                    m_IgnoreColliders[i].enabled = true;
                }
            // Set before the event so its listeners can read the rider.
            Character = character;
            EventHandler.ExecuteEvent(gameObject, "OnEnteredDriveable");
        }

        /// <summary>
        /// The character has entered the car.
        /// </summary>
        /// <param name="character">The character that enterd the car.</param>
        public void EnteredVehicle(GameObject character)
        {
            // Read every frame by Update once the car is enabled.
            m_CharacterAnimatorMonitor = character.GetCachedComponent<AnimatorMonitor>();

            EnableDisableCar(true);
            EventHandler.ExecuteEvent(character, "OnShowSecondary", stopAction, true);
        }

        /// <summary>
        /// Update the animator based upon the event data of the character.
        /// </summary>
        public void Update()
        {
            if (m_Animator != null)
            {
                // Zero damping copies the rider's ability value straight into HorizontalInput each
                // frame.
                m_Animator.SetFloat(m_HorizontalInputID, m_CharacterAnimatorMonitor.AbilityFloatData, 0f, 0f);
            }
        }

        /// <summary>
        /// The character has exited the vehicle.
        /// </summary>
        /// <param name="character">The character that is exiting the car.</param>
        public void ExitVehicle(GameObject character)
        {
            // Hides the stop prompt shown by EnteredVehicle before control is removed.
            EventHandler.ExecuteEvent(character, "OnShowSecondary", stopAction, false);
            EnableDisableCar(false);
        }

        public void ExitedVehicle(GameObject character)
        {
            if (!string.IsNullOrEmpty(m_State))
            {
                StateManager.SetState(character, m_State, false);
            }

            // The character no longer needs to ignore the colliders - restore the default behavior.
            var characterLocomotion = character.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
            characterLocomotion.RemoveIgnoredColliders(m_IgnoreColliders);
            for (int i = 0; i < m_IgnoreColliders.Length; ++i)
            {
                for (int j = 0; j < characterLocomotion.ColliderCount; ++j)
                {
                    Physics.IgnoreCollision(m_IgnoreColliders[i], characterLocomotion.Colliders[j], false);
                }
            }
            // Cleared for any exiting character. The event and Character are reset only for the
            // rider who entered.
            Taken=false;
            if (Character == character)
            {
                EventHandler.ExecuteEvent(gameObject, "OnExitedDriveable");
                Character = null;
            }
        }

        private void OnDestroy()
        {
            // Matches the registration in Awake.
            EventHandler.UnregisterEvent(gameObject, "OnApproachingDriveable", OnApproach);
        }
    }
}
