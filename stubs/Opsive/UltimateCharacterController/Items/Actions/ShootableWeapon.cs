// Stand-in for Opsive's ShootableWeapon, ThrowableItem and the shootable perspective properties: picked-up ammo and an emptied clip reload the clip from the inventory, use needs a loaded clip, fire spawns the projectile through SpawnProjectile, launches it with the weapon's damage and counts the clip.
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions
{
    public interface IShootableWeaponPerspectiveProperties
    {
        Transform FirePointLocation { get; set; }
    }

    public class ShootableWeaponProperties : MonoBehaviour, IShootableWeaponPerspectiveProperties
    {
        [SerializeField] protected Transform m_FirePointLocation;
        public Transform FirePointLocation { get => m_FirePointLocation; set => m_FirePointLocation = value; }
    }

    public class ShootableWeapon : UsableItem
    {
        [SerializeField] protected GameObject m_Projectile;
        [SerializeField] protected float m_ProjectileFireVelocityMagnitude = 10f;
        [SerializeField] protected bool m_WaitForCharge;
        [SerializeField] protected float m_MinChargeLength;
        [SerializeField] protected float m_FullChargeLength;
        [SerializeField] protected float m_MinChargeStrength;
        [SerializeField] protected int m_ClipSize = 1;
        [SerializeField] protected float m_DamageAmount = 10f;
        [SerializeField] protected float m_ImpactForce = 2f;
        protected GameObject m_SpawnedProjectile;
        protected float m_StartChargeTime;
        protected bool m_Reloading;
        protected int m_ClipRemaining;
        protected IShootableWeaponPerspectiveProperties m_ShootableWeaponPerspectiveProperties;

        public GameObject Projectile { get => m_Projectile; set => m_Projectile = value; }
        public int ClipSize { get => m_ClipSize; set => m_ClipSize = value; }
        public int ClipRemaining { get => m_ClipRemaining; set => m_ClipRemaining = value; }

        protected override void Awake()
        {
            base.Awake();
            m_ShootableWeaponPerspectiveProperties = GetComponent<IShootableWeaponPerspectiveProperties>();
            if (m_Character != null) Opsive.Shared.Events.EventHandler.RegisterEvent<Opsive.Shared.Inventory.IItemIdentifier, int, bool, bool>(m_Character, "OnInventoryPickupItemIdentifier", OnPickupItemIdentifier);
        }

        // The Reload ability's reload on pickup: picked-up ammo moves from the inventory into the clip.
        void OnPickupItemIdentifier(Opsive.Shared.Inventory.IItemIdentifier id, int amount, bool immediate, bool forceEquip) { if (id != null && id == GetConsumableItemIdentifier()) ReloadItem(true); }

        public virtual void ReloadItem(bool fullClip)
        {
            var id = GetConsumableItemIdentifier();
            var n = Mathf.Min(m_ClipSize - m_ClipRemaining, m_Inventory != null ? m_Inventory.GetItemIdentifierAmount(id) : 0);
            if (n <= 0) return;
            m_ClipRemaining += n;
            m_Inventory.AdjustItemIdentifierAmount(id, -n);
        }

        public override bool CanUseItem(ItemAbility itemAbility, UseAbilityState abilityState) => m_ClipRemaining > 0 && base.CanUseItem(itemAbility, abilityState);

        public override void StartItemUse(ItemAbility useAbility) { base.StartItemUse(useAbility); m_StartChargeTime = Time.time; }
        /// <summary>
        /// Always fires at strength 1. This stub never reads m_WaitForCharge, m_MinChargeLength,
        /// m_FullChargeLength, m_MinChargeStrength or m_StartChargeTime, whereas Opsive's
        /// ShootableWeapon scales the launch strength by how long the use was charged.
        /// </summary>
        public override void UseItem() { base.UseItem(); Fire(1f); }

        public virtual void Fire(float strength)
        {
            var firePoint = m_ShootableWeaponPerspectiveProperties?.FirePointLocation;
            var position = firePoint != null ? firePoint.position : transform.position;
            var rotation = Quaternion.LookRotation(FireDirection(position));
            m_SpawnedProjectile = SpawnProjectile(position, rotation);
            var launched = m_SpawnedProjectile != null ? m_SpawnedProjectile.GetComponent<Objects.TrajectoryObject>() : null;
            if (launched is Objects.Destructible destructible) destructible.InitializeDestructibleProperties(m_DamageAmount, m_ImpactForce);
            if (launched != null) launched.Initialize(rotation * Vector3.forward * m_ProjectileFireVelocityMagnitude * strength, Vector3.zero, m_Character);
            if (m_ClipRemaining > 0) m_ClipRemaining--;
            if (m_ClipRemaining == 0) ReloadItem(true); // the Reload ability's reload of an empty clip
        }

        protected virtual GameObject SpawnProjectile(Vector3 firePoint, Quaternion rotation) => m_Projectile == null ? null : ObjectPoolBase.Instantiate(m_Projectile, firePoint, rotation);
        /// <summary>
        /// Aims straight along the character's forward, or the weapon's forward when there is no
        /// character, with no spread. Opsive's ShootableWeapon aims along the character's look
        /// source and can add spread.
        /// </summary>
        protected virtual Vector3 FireDirection(Vector3 firePoint) => m_CharacterTransform != null ? m_CharacterTransform.forward : transform.forward;
        public override void RemoveConsumableItemIdentifierAmount() { m_ClipRemaining = 0; }
    }

    public class ThrowableItem : UsableItem
    {
        public GameObject ThrownObject { get; set; }
    }
}
