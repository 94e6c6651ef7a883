// Stand-in for Opsive's ThirdPersonPerspectiveItem and ThirdPersonMeleeWeaponProperties: the third-person visible object of an item and a melee weapon's hitboxes.
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon;
using UnityEngine;

namespace Opsive.UltimateCharacterController.ThirdPersonController.Items
{
    public class ThirdPersonPerspectiveItem : PerspectiveItem { }

    public class ThirdPersonMeleeWeaponProperties : MonoBehaviour
    {
        [SerializeField] protected MeleeHitbox[] m_Hitboxes = new MeleeHitbox[0];
        public MeleeHitbox[] Hitboxes { get => m_Hitboxes; set => m_Hitboxes = value; }
    }
}
