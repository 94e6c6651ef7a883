// Stand-in for Opsive's MoveTowardsLocation and ItemPickup (character assist objects): a target pose next to an object, and a pickup that gives its item amounts to a character's inventory.
using System;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Objects.CharacterAssist
{
    public class MoveTowardsLocation : MonoBehaviour
    {
        [SerializeField] protected Vector3 m_Offset;
        [SerializeField] protected float m_YawOffset;
        [SerializeField] protected float m_Angle = 0.5f;
        [SerializeField] protected float m_Distance = 0.01f;

        public Vector3 Offset { get => m_Offset; set => m_Offset = value; }
        public float YawOffset { get => m_YawOffset; set => m_YawOffset = value; }
        public Vector3 TargetPosition => transform.TransformPoint(m_Offset);
        public Quaternion TargetRotation => transform.rotation * Quaternion.Euler(0f, m_YawOffset, 0f);
        public Vector3 GetTargetDirection(Vector3 position, Quaternion rotation) => TargetRotation * Vector3.forward;
        /// <summary>
        /// Checks only the distance to TargetPosition; the rotation, the grounded flag and m_Angle
        /// are ignored here, while Opsive's MoveTowardsLocation also checks the character's facing
        /// against its angle.
        /// </summary>
        public bool IsPositionValid(Vector3 position, Quaternion rotation, bool grounded) => (position - TargetPosition).sqrMagnitude <= m_Distance * m_Distance;
    }

    public class ItemPickup : MonoBehaviour
    {
        [Serializable]
        public class ItemDefinitionAmount
        {
            public ItemDefinitionBase ItemDefinition;
            public int Amount = 1;
        }

        [SerializeField] protected ItemDefinitionAmount[] m_ItemDefinitionAmounts = new ItemDefinitionAmount[0];
        public ItemDefinitionAmount[] ItemDefinitionAmounts { get => m_ItemDefinitionAmounts; set => m_ItemDefinitionAmounts = value; }

        public bool DoItemPickup(GameObject character, InventoryBase inventory, int slotID, bool immediatePickup, bool forceEquip)
        {
            if (inventory == null) return false;
            bool any = false;
            foreach (var a in m_ItemDefinitionAmounts)
                if (a?.ItemDefinition != null) any |= inventory.Pickup(a.ItemDefinition.CreateItemIdentifier(), a.Amount, slotID, immediatePickup, forceEquip);
            return any;
        }
    }
}
