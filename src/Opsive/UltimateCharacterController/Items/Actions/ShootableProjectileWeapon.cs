/*
 * A shootable weapon whose ammunition follows a projectile chosen through the "OnProjectileChosen"
 * event, which it listens to on the character from Equip until Unequip. Each choice links the
 * chosen ShootableObject back to this weapon and discards any spawned projectile. It also sets the
 * consumable amount in the inventory to the chosen item's quantity, or to none, and sends the
 * count to the item's visible objects as "UpdateTMP". Spawned projectiles are set up from the
 * chosen item's prefab, and each Fire decrements that item's quantity. LateUpdate draws the charge
 * trajectory or clears it.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Objects;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions
{
    public class ShootableProjectileWeapon : ShootableWeapon
    {
        /// <summary>
        /// Optional; when the weapon has no TrajectoryObject, LateUpdate draws nothing.
        /// </summary>
        private TrajectoryObject m_TrajectoryObject;

        private almost.InventoryItem inventoryItem;

        almost.ShootableObject m_ShootableObject;

        IMovable Movable => m_CharacterLocomotion.GetAbility<almost.CarryObject>().m_Movable;

        /// <summary>
        /// Caches the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_TrajectoryObject = m_GameObject.GetCachedComponent<TrajectoryObject>();
        }

        /// <summary>
        /// The ItemAction has been equipped.
        /// </summary>
        public override void Equip()
        {
            base.Equip();

            // Resets to no projectile before listening, so the counter reads 0 until a choice
            // arrives.
            ProjectileChosen(null, null);

            EventHandler.RegisterEvent<almost.InventoryItem, almost.ShootableObject>(m_Character, "OnProjectileChosen", ProjectileChosen);
        }

        /// <summary>
        /// The ItemAction has been unequipped.
        /// </summary>
        public override void Unequip()
        {
            base.Unequip();

            EventHandler.UnregisterEvent<almost.InventoryItem, almost.ShootableObject>(m_Character, "OnProjectileChosen", ProjectileChosen);
        }

        public void ProjectileChosen(almost.InventoryItem item, almost.ShootableObject shootableObject)
        {
            // The previous object's weapon link is cleared on every call, but m_ShootableObject is
            // replaced only when a non-null object is passed.
            if (m_ShootableObject != null)
            {
                m_ShootableObject.weapon = null;
            }

            if (shootableObject != null)
            {
                m_ShootableObject = shootableObject;
                m_ShootableObject.weapon = this;
            }
            
            if (m_SpawnedProjectile != null)
            {
                Destroy(m_SpawnedProjectile);
                m_SpawnedProjectile = null;
            }
            
            inventoryItem = item;

            var identifier = GetConsumableItemIdentifier();
            // Subtracts the current amount to reach zero; for example, 12 held becomes an
            // adjustment of -12.
            m_Inventory.AdjustItemIdentifierAmount(identifier, -m_Inventory.GetItemIdentifierAmount(identifier));
            RemoveConsumableItemIdentifierAmount();

            if (item != null)
            {
                // Loads the chosen item's quantity as the new consumable amount; passing null
                // leaves it at zero.
                m_Inventory.Pickup(identifier, item.quantity, -1);
                ItemUseComplete();

                // The shown count is clamped to 0–99, so 150 shows as 99 and -2 as 0.
                UpdateCounter(Mathf.Clamp(item.Quantity, 0, 99));
            }
            else
            {
                UpdateCounter(0);
            }
        }

        /// <summary>
        /// Sends the same text to whichever of the first- and third-person visible objects exist.
        /// </summary>
        private void UpdateCounter(int amount)
        {
            if (m_Item.FirstPersonPerspectiveItem != null)
            {
                EventHandler.ExecuteEvent(m_Item.FirstPersonPerspectiveItem.GetVisibleObject(), "UpdateTMP", amount.ToString());
            }

            if (m_Item.ThirdPersonPerspectiveItem != null)
            {
                EventHandler.ExecuteEvent(m_Item.ThirdPersonPerspectiveItem.GetVisibleObject(), "UpdateTMP", amount.ToString());
            }
        }

        protected override GameObject SpawnProjectile(Vector3 firePoint, Quaternion rotation)
        {
            // Pooled instantiation. The projectile is set up from the item's prefab only when it
            // has a CustomProjectile and a projectile has been chosen.
            var projectile = ObjectPoolBase.Instantiate(m_Projectile, firePoint, rotation);
            var customProj = projectile.GetCachedComponent<almost.CustomProjectile>();

            if (customProj != null && inventoryItem != null)
            {
                customProj.InitProjectile(inventoryItem.Item.Prefab);
            }

            return projectile;
        }

        /// <summary>
        /// Fires the specified item with the specified strength.
        /// </summary>
        /// <param name="strength">The strength to fire the item.</param>
        public override void Fire(float strength)
        {
            base.Fire(strength);

            // Requires a chosen projectile, since inventoryItem is used without a null check; the
            // counter then shows the clamped new quantity.
            inventoryItem.Quantity--;

            UpdateCounter(Mathf.Clamp(inventoryItem.Quantity, 0, 99));

            EventHandler.ExecuteEvent(gameObject, "OnFire");
        }

        private void LateUpdate()
        {
            // The charge fraction is elapsed charge time over (full minus min length), then lifted
            // by the minimum strength. For example, 0.5 s elapsed with full 2 and min 1 gives 0.5,
            // and a min strength of 0.2 turns that into 0.2 + 0.8 × 0.5 = 0.6.
            var normalizedCharge = Mathf.Clamp01((Time.time - m_StartChargeTime) / (m_FullChargeLength - m_MinChargeLength));
            normalizedCharge = m_MinChargeStrength + ((1 - m_MinChargeStrength) * normalizedCharge);
            if (m_WaitForCharge && normalizedCharge > 0 && !m_Reloading && m_TrajectoryObject != null)
            {
                var firePointTransform = m_ShootableWeaponPerspectiveProperties.FirePointLocation;
                var rotation = Quaternion.LookRotation(FireDirection(firePointTransform.position));
                var velocity = MathUtility.TransformDirection(m_ProjectileFireVelocityMagnitude * normalizedCharge * Vector3.forward, rotation);
                // A velocity pointing behind the character is replaced by a straight-up one of the
                // same speed.
                if (Vector3.Dot(velocity.normalized, m_CharacterTransform.forward) < 0)
                {
                    velocity = m_CharacterTransform.up * velocity.magnitude;
                }
                // Adds the character's forward speed, so the preview includes the carrier's own
                // motion.
                m_TrajectoryObject.SimulateTrajectory(m_Character, firePointTransform.position, Quaternion.identity, velocity + m_CharacterTransform.forward * m_CharacterLocomotion.LocalVelocity.z, Vector3.zero);
            }
            else if (m_TrajectoryObject != null)
            {
                // Cleared whenever the weapon is not waiting for a charge, is reloading, or has
                // zero charge.
                m_TrajectoryObject.ClearTrajectory();
            }
        }
    }
}
