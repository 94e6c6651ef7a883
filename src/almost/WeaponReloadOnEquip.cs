/*
 * Loads a projectile weapon from the object the character is carrying. Awake fills in the
 * character locomotion from a parent and the weapon from this object when they are not assigned.
 * Start caches the carry ability, and Reload passes the configured item and the carried object's
 * ShootableObject to the weapon.
 */
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items.Actions;
using UnityEngine;

namespace almost
{
    public class WeaponReloadOnEquip : MonoBehaviour
    {
        public UltimateCharacterLocomotion locomotion;
        public ShootableProjectileWeapon weapon;
        public InventoryItem item;

        CarryObject carryObject;
        bool equipped;
        bool reloaded;

        public void Awake()
        {
            if (locomotion == null)
            {
                locomotion = gameObject.GetCachedParentComponent<UltimateCharacterLocomotion>();
            }

            if (weapon == null)
            {
                weapon = GetComponent<ShootableProjectileWeapon>();
            }
        }

        private void Start()
        {
            // Runs in Start, after Awake has found the locomotion it reads from.
            carryObject = locomotion.GetAbility<CarryObject>();
        }

        public void Reload()
        {
            // Expects the character to be carrying an object; the carried object's ShootableObject
            // component is passed to the weapon along with the item.
            weapon.ProjectileChosen(item, carryObject.m_Movable.m_GameObject.GetComponent<ShootableObject>());
        }
    }
}
