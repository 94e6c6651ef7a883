// Stand-in for Opsive's UltimateCharacterLocomotion: holds the character's abilities and item abilities, starts/stops them, tries those whose start type is Automatic (abilities start Manual unless their [DefaultStartType] or a caller says otherwise) and runs the active ones each frame (from FixedUpdate, in the role of the kinematic object manager); movement values are kept, not simulated.
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character
{
    public class UltimateCharacterLocomotion : StateBehavior
    {
        [SerializeField] protected Ability[] m_Abilities = new Ability[0];
        [SerializeField] protected ItemAbility[] m_ItemAbilities = new ItemAbility[0];
        protected readonly List<Ability> m_ActiveAbilities = new List<Ability>();
        protected bool m_Grounded = true;
        protected bool m_Initialized, m_Started;
        protected Vector2 m_InputVector, m_RawInputVector;
        protected Vector3 m_DeltaRotation;
        protected Vector3 m_MoveDirection, m_Velocity, m_MotorThrottle, m_AbilityMotor;
        protected Collider[] m_Colliders = new Collider[0];
        protected readonly List<Collider> m_IgnoredColliders = new List<Collider>();

        public Ability[] Abilities { get => m_Abilities; set { m_Abilities = new Ability[0]; AddAbilities(value ?? new Ability[0]); } }
        public ItemAbility[] ItemAbilities { get => m_ItemAbilities; set { m_ItemAbilities = new ItemAbility[0]; AddAbilities(value ?? new ItemAbility[0]); } }
        public Ability[] ActiveAbilities => m_ActiveAbilities.Where(a => !(a is ItemAbility)).ToArray();
        public ItemAbility[] ActiveItemAbilities => m_ActiveAbilities.OfType<ItemAbility>().ToArray();
        public int ActiveAbilityCount => ActiveAbilities.Length;
        public int ActiveItemAbilityCount => ActiveItemAbilities.Length;

        public Vector2 InputVector { get => m_InputVector; set => m_InputVector = value; }
        public Vector2 RawInputVector { get => m_RawInputVector; set => m_RawInputVector = value; }
        public Vector3 DeltaRotation { get => m_DeltaRotation; set => m_DeltaRotation = value; }
        public Vector3 MoveDirection { get => m_MoveDirection; set => m_MoveDirection = value; }
        public Vector3 Velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 LocalVelocity => Quaternion.Inverse(transform.rotation) * m_Velocity;
        public Vector3 MotorThrottle { get => m_MotorThrottle; set => m_MotorThrottle = value; }
        public Vector3 MotorAcceleration { get; set; } = new Vector3(0.18f, 0f, 0.18f);
        public Vector3 AbilityMotor { get => m_AbilityMotor; set => m_AbilityMotor = value; }
        public Vector3 GravityDirection { get; set; } = Vector3.down;
        public Vector3 Up => transform.up;
        public bool Grounded { get => m_Grounded; set => m_Grounded = value; }
        public bool Moving { get; set; }
        public bool Alive { get; set; } = true;
        public bool UseGravity { get; set; } = true;
        public bool DetectVerticalCollisions { get; set; } = true;
        public bool DetectHorizontalCollisions { get; set; } = true;
        public bool AllowRootMotionPosition { get; set; }
        public bool AllowRootMotionRotation { get; set; }
        public bool FirstPersonPerspective { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TimeScaleSquared => TimeScale * TimeScale;
        public int KinematicObjectIndex { get; set; } = -1;
        public ILookSource LookSource { get; private set; }
        public Collider[] Colliders => m_Colliders;
        public int ColliderCount => m_Colliders.Length;

        protected override void Awake()
        {
            base.Awake();
            m_Colliders = GetComponentsInChildren<Collider>();
            m_Initialized = true;
            m_Abilities = m_Abilities.Select(Own).ToArray();
            m_ItemAbilities = m_ItemAbilities.Select(Own).ToArray();
            InitAbilities(AllAbilities().ToArray());
            EventHandler.RegisterEvent<ILookSource>(gameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
        }

        protected virtual void Start()
        {
            m_Started = true;
            foreach (var a in AllAbilities()) a.Start();
        }

        void InitAbilities(Ability[] abilities)
        {
            foreach (var a in abilities) a.Initialize(this, a is ItemAbility i ? Array.IndexOf(m_ItemAbilities, i) : Array.IndexOf(m_Abilities, a));
            foreach (var a in abilities) a.Awake();
            if (m_Started) foreach (var a in abilities) a.Start();
        }

        T Own<T>(T ability) where T : Ability => ability != null && ability.CharacterLocomotion != null && ability.CharacterLocomotion != this ? (T)ability.Copy() : ability;

        public T AddAbility<T>() where T : Ability, new() => (T)AddAbility(new T());
        public Ability AddAbility(Ability ability) { AddAbilities(ability); return ability; }
        public void AddAbilities(params Ability[] abilities)
        {
            abilities = abilities.Where(a => a != null).ToArray();
            m_Abilities = m_Abilities.Concat(abilities.Where(a => !(a is ItemAbility))).ToArray();
            m_ItemAbilities = m_ItemAbilities.Concat(abilities.OfType<ItemAbility>()).ToArray();
            if (m_Initialized) InitAbilities(abilities);
        }

        IEnumerable<Ability> AllAbilities() => m_Abilities.Concat(m_ItemAbilities);
        void OnAttachLookSource(ILookSource lookSource) => LookSource = lookSource;

        public T GetAbility<T>() where T : Ability => AllAbilities().OfType<T>().FirstOrDefault();
        public T GetAbility<T>(int index) where T : Ability => AllAbilities().OfType<T>().FirstOrDefault(a => a.Index == index);
        public T[] GetAbilities<T>() where T : Ability => AllAbilities().OfType<T>().ToArray();
        public Ability GetAbility(Type type) => AllAbilities().FirstOrDefault(type.IsInstanceOfType);
        public bool IsAbilityTypeActive<T>() where T : Ability => m_ActiveAbilities.OfType<T>().Any();

        public bool TryStartAbility(Ability ability) => TryStartAbility(ability, false, false);
        public bool TryStartAbility(Ability ability, bool ignorePriority) => TryStartAbility(ability, ignorePriority, false);
        public bool TryStartAbility(Ability ability, bool ignorePriority, bool ignoreCanStartCheck)
        {
            if (ability == null || ability.IsActive || !isActiveAndEnabled && !ignoreCanStartCheck) return false;
            if (!ignoreCanStartCheck && !ability.CanStartAbility()) return false;
            if (!ability.AbilityWillStart()) return false;
            m_ActiveAbilities.Add(ability);
            ability.Started();
            if (ability.IsActive) EventHandler.ExecuteEvent(gameObject, ability is ItemAbility ? "OnCharacterItemAbilityActive" : "OnCharacterAbilityActive", ability, true);
            return true;
        }

        public bool TryStopAbility(Ability ability) => TryStopAbility(ability, false);
        public bool TryStopAbility(Ability ability, bool force)
        {
            if (ability == null || !ability.IsActive) return false;
            ability.WillTryStopAbility();
            if (!force && !ability.CanStopAbility()) return false;
            m_ActiveAbilities.Remove(ability);
            ability.Stopped(force);
            EventHandler.ExecuteEvent(gameObject, ability is ItemAbility ? "OnCharacterItemAbilityActive" : "OnCharacterAbilityActive", ability, false);
            return true;
        }

        protected virtual void FixedUpdate() => UpdatePositionAndRotation();
        protected virtual void LateUpdate() { foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.LateUpdate(); }

        protected virtual void UpdatePositionAndRotation()
        {
            UpdateUltimateLocomotion();
            UpdateAnimator();
            UpdateRotation();
            ApplyRotation();
            UpdateMotorThrottle();
            UpdatePosition();
            ApplyPosition();
        }

        protected virtual void UpdateUltimateLocomotion()
        {
            foreach (var a in AllAbilities().ToArray()) if (!a.IsActive && a.Enabled) { a.InactiveUpdate(); if (a.StartType == AbilityStartType.Automatic) TryStartAbility(a); }
            foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.Update();
        }
        /// <summary>
        /// UpdateAnimator and UpdateMotorThrottle are empty here, so no animator parameters or
        /// motor throttle are computed; only the active abilities' own update hooks run in this
        /// pass.
        /// </summary>
        protected virtual void UpdateAnimator() { }
        protected virtual void UpdateRotation() { foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.UpdateRotation(); }
        protected virtual void ApplyRotation() { foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.ApplyRotation(); }
        protected virtual void UpdateMotorThrottle() { }
        protected virtual void UpdatePosition() { foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.UpdatePosition(); }
        protected virtual void ApplyPosition() { foreach (var a in m_ActiveAbilities.ToArray()) if (a.IsActive) a.ApplyPosition(); }
        protected virtual bool UpdateGroundState(bool grounded) { m_Grounded = grounded; return grounded; }
        public void UpdateAbilityAnimatorParameters() { }
        public void UpdateAbilityAnimatorParameters(bool immediateUpdate) { }
        public void UpdateItemAbilityAnimatorParameters() { }

        public void SetPosition(Vector3 position) => transform.position = position;
        public void SetPosition(Vector3 position, bool snapAnimator) => transform.position = position;
        public void SetRotation(Quaternion rotation) => transform.rotation = rotation;
        public void SetRotation(Quaternion rotation, bool snapAnimator) => transform.rotation = rotation;
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { transform.position = position; transform.rotation = rotation; }
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool snapAnimator) => SetPositionAndRotation(position, rotation);
        /// <summary>
        /// stopAllAbilities is ignored here, so no active ability is stopped when the character is
        /// moved.
        /// </summary>
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool snapAnimator, bool stopAllAbilities) => SetPositionAndRotation(position, rotation);
        /// <summary>
        /// The frames and scaleByMass arguments of the overloads below are ignored: the whole force
        /// is added to Velocity at once, whereas Opsive's AddForce can spread a force over the
        /// given number of frames.
        /// </summary>
        public void AddForce(Vector3 force) => m_Velocity += force;
        public void AddForce(Vector3 force, int frames) => m_Velocity += force;
        public void AddForce(Vector3 force, int frames, bool scaleByMass) => m_Velocity += force;
        public void AddIgnoredColliders(Collider[] colliders) => m_IgnoredColliders.AddRange(colliders);
        public void RemoveIgnoredColliders(Collider[] colliders) { foreach (var c in colliders) m_IgnoredColliders.Remove(c); }
        public void AddDefaultSmoothedBones() { }
        public void SetLightweight(bool lightweight) { }

        protected virtual void OnTriggerEnter(Collider other) { foreach (var a in AllAbilities().ToArray()) if (a.Enabled) a.OnTriggerEnter(other); }
        protected virtual void OnTriggerExit(Collider other) { foreach (var a in AllAbilities().ToArray()) a.OnTriggerExit(other); }

        protected virtual void OnDestroy()
        {
            EventHandler.UnregisterEvent<ILookSource>(gameObject, "OnCharacterAttachLookSource", OnAttachLookSource);
            foreach (var a in AllAbilities().ToArray()) a.OnDestroy();
        }
    }
}
