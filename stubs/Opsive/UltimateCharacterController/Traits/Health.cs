// Stand-in for Opsive's Health/CharacterHealth: damage lowers the health attribute and raises "OnHealthDamage"; reaching zero raises "OnDeath" and the inspector's OnDeathEvent (the character's locomotion is marked not alive).
using Opsive.Shared.Events;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Traits
{
    public class Health : StateBehavior
    {
        [SerializeField] protected bool m_Invincible;
        [SerializeField] protected string m_HealthAttributeName = "Health";
        /// <summary>
        /// Never read in this stub, so an object can be damaged right after it spawns; Opsive's
        /// Health ignores damage for this long after spawning.
        /// </summary>
        [SerializeField] protected float m_TimeInvincibleAfterSpawn;
        [SerializeField] protected UnityEngine.Events.UnityEvent m_OnDeathEvent = new UnityEngine.Events.UnityEvent();
        protected AttributeManager m_AttributeManager;
        protected bool m_Dead;

        public bool Invincible { get => m_Invincible; set => m_Invincible = value; }
        public string HealthAttributeName { get => m_HealthAttributeName; set => m_HealthAttributeName = value; }
        protected Attribute HealthAttribute => (m_AttributeManager != null ? m_AttributeManager : m_AttributeManager = GetComponent<AttributeManager>())?.GetAttribute(m_HealthAttributeName);
        public UnityEngine.Events.UnityEvent OnDeathEvent { get => m_OnDeathEvent; set => m_OnDeathEvent = value; }
        public float HealthValue => HealthAttribute?.Value ?? 0f;

        public virtual bool IsAlive() => !m_Dead && (HealthAttribute == null || HealthAttribute.Value > HealthAttribute.MinValue);

        public void Damage(float amount) => OnDamage(amount, transform.position, Vector3.zero, 1f, 1, 0f, null, null, null);
        public void Damage(float amount, Vector3 position, Vector3 direction, float forceMagnitude, GameObject attacker) => OnDamage(amount, position, direction, forceMagnitude, 1, 0f, attacker, null, null);

        /// <summary>
        /// The frames, radius and attackerObject arguments are ignored, and no force reaches a
        /// rigidbody or character here; Opsive's Health applies the hit's force to what it damages.
        /// </summary>
        public virtual void OnDamage(float amount, Vector3 position, Vector3 direction, float forceMagnitude, int frames, float radius, GameObject attacker, object attackerObject, Collider hitCollider)
        {
            if (m_Invincible || !IsAlive() || amount <= 0f) return;
            var attribute = HealthAttribute;
            if (attribute != null) attribute.Value -= amount;
            var force = direction * forceMagnitude;
            EventHandler.ExecuteEvent(gameObject, "OnHealthDamage", amount, position, force, attacker, hitCollider);
            if (attribute == null || attribute.Value <= attribute.MinValue) Die(position, force, attacker);
        }

        public void ImmediateDeath() => ImmediateDeath(transform.position, Vector3.zero, 0f);
        public void ImmediateDeath(Vector3 position, Vector3 direction, float forceMagnitude)
        {
            if (!IsAlive()) return;
            var attribute = HealthAttribute;
            if (attribute != null) attribute.Value = attribute.MinValue;
            Die(position, direction * forceMagnitude, null);
        }

        public virtual void Die(Vector3 position, Vector3 force, GameObject attacker)
        {
            if (m_Dead) return;
            m_Dead = true;
            EventHandler.ExecuteEvent(gameObject, "OnDeath", position, force, attacker);
            m_OnDeathEvent?.Invoke();
        }

        public virtual void Heal(float amount) { var attribute = HealthAttribute; if (attribute != null && amount > 0f) { attribute.Value += amount; EventHandler.ExecuteEvent(gameObject, "OnHealthHeal", amount); } }

        internal void Revive() { m_Dead = false; var attribute = HealthAttribute; if (attribute != null) attribute.Value = attribute.MaxValue; }
    }

    public class CharacterHealth : Health
    {
        public override void Die(Vector3 position, Vector3 force, GameObject attacker)
        {
            var locomotion = GetComponent<UltimateCharacterLocomotion>();
            if (locomotion != null) locomotion.Alive = false;
            base.Die(position, force, attacker);
        }
    }
}
