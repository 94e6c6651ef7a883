// Stand-in for Opsive's Ability: an ability held by UltimateCharacterLocomotion; StartAbility/StopAbility run CanStartAbility/CanStopAbility, set IsActive and call AbilityStarted/AbilityStopped.
using System;
using System.Linq;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    [Serializable]
    public abstract class Ability : StateObject
    {
        protected GameObject m_GameObject;
        protected Transform m_Transform;
        protected UltimateCharacterLocomotion m_CharacterLocomotion;
        protected Transform m_CharacterTransform;
        protected AnimatorMonitor m_AnimatorMonitor;
        protected CharacterLayerManager m_CharacterLayerManager;
        protected bool m_Enabled = true;
        protected int m_AbilityIntData;
        protected float m_AbilityFloatData;
        protected string m_State;
        protected AbilityStartType m_StartType = AbilityStartType.Manual;
        protected AbilityStopType m_StopType;
        protected string[] m_InputNames = new string[0];
        protected int m_AbilityIndexParameter = -1;
        protected string m_AbilityMessageText;
        protected GameObject m_AbilityMessageIcon;

        public bool IsActive { get; private set; }
        public int Index { get; internal set; } = -1;
        public int ActiveIndex { get; internal set; } = -1;
        public float StartTime { get; private set; } = -1f;
        public float InputAxisValue { get; set; }
        public bool Enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; SetEnabled(value); } }
        public string State { get => m_State; set => m_State = value; }
        public AbilityStartType StartType { get => m_StartType; set => m_StartType = value; }
        public AbilityStopType StopType { get => m_StopType; set => m_StopType = value; }
        public string[] InputNames { get => m_InputNames; set => m_InputNames = value; }
        public string InputName { get => m_InputNames.Length > 0 ? m_InputNames[0] : null; set => m_InputNames = new[] { value }; }
        public int AbilityIndexParameter { get => m_AbilityIndexParameter; set => m_AbilityIndexParameter = value; }
        public virtual string AbilityMessageText { get => m_AbilityMessageText; set => m_AbilityMessageText = value; }
        public GameObject AbilityMessageIcon { get => m_AbilityMessageIcon; set => m_AbilityMessageIcon = value; }
        public virtual bool IsConcurrent => false;
        public virtual bool IgnorePriority => false;
        public virtual int AbilityIntData { get => m_AbilityIntData; set => m_AbilityIntData = value; }
        public virtual float AbilityFloatData { get => m_AbilityFloatData; set => m_AbilityFloatData = value; }
        public UltimateCharacterLocomotion CharacterLocomotion => m_CharacterLocomotion;
        public GameObject GameObject => m_GameObject;
        public Transform Transform => m_Transform;

        protected Ability()
        {
            var attributes = GetType().GetCustomAttributes(true);
            foreach (var a in attributes)
                switch (a)
                {
                    case DefaultStartType s: m_StartType = s.StartType; break;
                    case DefaultStopType s: m_StopType = s.StopType; break;
                    case DefaultInputName s: m_InputNames = new[] { s.InputName }; break;
                    case DefaultState s: m_State = s.State; break;
                    case DefaultAbilityIndex s: m_AbilityIndexParameter = s.Value; break;
                    case DefaultAbilityIntData s: m_AbilityIntData = s.Value; break;
                }
        }

        internal void Initialize(UltimateCharacterLocomotion characterLocomotion, int index)
        {
            m_CharacterLocomotion = characterLocomotion;
            m_GameObject = characterLocomotion.gameObject;
            m_Transform = characterLocomotion.transform;
            m_CharacterTransform = m_Transform;
            m_AnimatorMonitor = m_GameObject.GetComponent<AnimatorMonitor>();
            m_CharacterLayerManager = m_GameObject.GetComponent<CharacterLayerManager>();
            Index = index;
        }

        internal Ability Copy() { var copy = (Ability)MemberwiseClone(); copy.IsActive = false; copy.StartTime = -1f; return copy; }

        public virtual void Awake() { }
        public virtual void Start() { }
        protected virtual void SetEnabled(bool enabled) { if (!enabled && IsActive) StopAbility(true); }

        public virtual bool CanInputStartAbility(PlayerInput playerInput) => true;
        public virtual bool CanStartAbility() => m_Enabled && m_CharacterLocomotion != null;
        public virtual bool AbilityWillStart() => true;
        public virtual bool ShouldBlockAbilityStart(Ability startingAbility) => false;
        public virtual bool ShouldStopActiveAbility(Ability activeAbility) => false;
        public virtual bool CanStopAbility() => true;
        public virtual bool CanForceStopAbility() => true;
        public virtual void WillTryStopAbility() { }

        public bool StartAbility() => StartAbility(false, false);
        public bool StartAbility(bool ignorePriority, bool ignoreCanStartCheck) => m_CharacterLocomotion != null && m_CharacterLocomotion.TryStartAbility(this, ignorePriority, ignoreCanStartCheck);
        public void StopAbility() => StopAbility(false);
        public void StopAbility(bool force) => StopAbility(force, false);
        /// <summary>
        /// fromController is dropped in this stub, while the real ability passes it on to
        /// TryStopAbility.
        /// </summary>
        public void StopAbility(bool force, bool fromController) { if (m_CharacterLocomotion != null) m_CharacterLocomotion.TryStopAbility(this, force); }

        internal void Started() { IsActive = true; StartTime = Time.time; AbilityStarted(); }
        internal void Stopped(bool force) { IsActive = false; AbilityStopped(force); }

        /// <summary>
        /// This is empty in this stub, so the State name is never activated; the real
        /// AbilityStarted turns that state preset on for the character, and AbilityStopped turns it
        /// off.
        /// </summary>
        protected virtual void AbilityStarted() { }
        protected virtual void AbilityStopped(bool force) { }

        public virtual void InactiveUpdate() { }
        public virtual void Update() { }
        public virtual void UpdateRotation() { }
        public virtual void ApplyRotation() { }
        public virtual void UpdatePosition() { }
        public virtual void ApplyPosition() { }
        public virtual void LateUpdate() { }
        public virtual void OnDestroy() { }
        public virtual void OnTriggerEnter(Collider other) { }
        public virtual void OnTriggerExit(Collider other) { }

        public void SetAbilityIndexParameter(int value) => m_AbilityIndexParameter = value;
        public void SetAbilityIntDataParameter(int value) => m_AbilityIntData = value;
        public void SetAbilityFloatDataParameter(float value) => m_AbilityFloatData = value;

        protected T GetComponent<T>() => m_GameObject == null ? default : m_GameObject.GetComponent<T>();
        protected T GetAbility<T>() where T : Ability => m_CharacterLocomotion == null ? null : m_CharacterLocomotion.GetAbility<T>();
        protected T[] GetAbilities<T>() where T : Ability => m_CharacterLocomotion == null ? new T[0] : m_CharacterLocomotion.GetAbilities<T>();
        protected static void Destroy(UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);
    }
}
