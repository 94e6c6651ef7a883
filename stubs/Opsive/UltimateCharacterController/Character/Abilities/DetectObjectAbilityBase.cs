// Stand-in for Opsive's DetectObjectAbilityBase: remembers the objects that entered the character's triggers (forwarded by UltimateCharacterLocomotion) or were given by DetectObject, each passing ValidateObject.
using System.Linq;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    public abstract class DetectObjectAbilityBase : Ability
    {
        [SerializeField] protected int m_ObjectID = -1;
        [SerializeField] protected int m_MaxTriggerObjectCount = 10;
        protected GameObject m_DetectedObject;
        protected GameObject[] m_DetectedTriggerObjects;
        protected int m_DetectedTriggerObjectsCount;
        protected ILookSource m_LookSource;
        protected Transform m_LookSourceTransform;

        public int ObjectID { get => m_ObjectID; set => m_ObjectID = value; }
        public GameObject DetectedObject { get => m_DetectedObject; set => m_DetectedObject = value; }

        public override void Awake()
        {
            base.Awake();
            m_DetectedTriggerObjects = new GameObject[m_MaxTriggerObjectCount];
            OnAttachLookSource(m_CharacterLocomotion.LookSource);
            EventHandler.RegisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        }

        void OnAttachLookSource(ILookSource lookSource)
        {
            m_LookSource = lookSource;
            m_LookSourceTransform = lookSource?.Transform;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<ILookSource>(m_GameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        }

        /// <summary>
        /// This accepts any object other than the character and ignores raycastHit; unlike the real
        /// ability, it checks no ObjectID, tags or layers.
        /// </summary>
        protected virtual bool ValidateObject(GameObject obj, RaycastHit? raycastHit) => obj != null && obj != m_GameObject;

        public bool DetectObject(GameObject obj)
        {
            if (!ValidateObject(obj, null)) return false;
            m_DetectedObject = obj;
            return true;
        }

        public override bool CanStartAbility() => base.CanStartAbility() && m_DetectedObject != null;

        public override void OnTriggerEnter(Collider other)
        {
            var obj = other.gameObject;
            if (!ValidateObject(obj, null)) return;
            if (m_DetectedTriggerObjects == null) m_DetectedTriggerObjects = new GameObject[m_MaxTriggerObjectCount];
            if (m_DetectedTriggerObjects.Take(m_DetectedTriggerObjectsCount).Contains(obj) || m_DetectedTriggerObjectsCount >= m_DetectedTriggerObjects.Length) return;
            m_DetectedTriggerObjects[m_DetectedTriggerObjectsCount++] = obj;
            m_DetectedObject = obj;
        }

        public override void OnTriggerExit(Collider other)
        {
            var obj = other.gameObject;
            if (m_DetectedTriggerObjects == null) return;
            for (int i = 0; i < m_DetectedTriggerObjectsCount; i++)
            {
                if (m_DetectedTriggerObjects[i] != obj) continue;
                for (int j = i; j < m_DetectedTriggerObjectsCount - 1; j++) m_DetectedTriggerObjects[j] = m_DetectedTriggerObjects[j + 1];
                m_DetectedTriggerObjects[--m_DetectedTriggerObjectsCount] = null;
                break;
            }
            if (m_DetectedObject == obj) m_DetectedObject = m_DetectedTriggerObjectsCount > 0 ? m_DetectedTriggerObjects[m_DetectedTriggerObjectsCount - 1] : null;
        }

        /// <summary>
        /// checkForObstructions is ignored, and the first MoveTowardsLocation found under the
        /// detected object is returned, whereas the real ability picks a valid, unobstructed one.
        /// </summary>
        protected virtual MoveTowardsLocation GetValidStartLocation(bool checkForObstructions) => m_DetectedObject == null ? null : m_DetectedObject.GetComponentInChildren<MoveTowardsLocation>();

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            if (m_DetectedTriggerObjectsCount == 0) m_DetectedObject = null;
        }
    }
}
