// Stand-in for Opsive's MeleeHitbox: a melee weapon's hitbox collider.
using System;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon
{
    [Serializable]
    public class MeleeHitbox
    {
        [SerializeField] protected Collider m_Collider;
        [SerializeField] protected float m_DamageMultiplier = 1f;
        public Collider Collider { get => m_Collider; set => m_Collider = value; }
        public float DamageMultiplier { get => m_DamageMultiplier; set => m_DamageMultiplier = value; }
        public MeleeHitbox() { }
        public MeleeHitbox(Collider collider) { m_Collider = collider; }
    }
}
