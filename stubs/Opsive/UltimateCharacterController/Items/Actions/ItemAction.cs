// Stand-in for Opsive's ItemAction and UsableItem: an item's action component with its character references; use starts/stops and is tracked, nothing is animated.
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions
{
    public abstract class ItemAction : StateBehavior
    {
        [SerializeField] protected int m_ID;
        protected GameObject m_GameObject;
        protected Transform m_Transform;
        protected Item m_Item;
        protected GameObject m_Character;
        protected Transform m_CharacterTransform;
        protected UltimateCharacterLocomotion m_CharacterLocomotion;
        protected InventoryBase m_Inventory;

        public int ID { get => m_ID; set => m_ID = value; }
        public Item Item => m_Item;

        protected override void Awake()
        {
            base.Awake();
            m_GameObject = gameObject;
            m_Transform = transform;
            m_Item = GetComponent<Item>();
            m_CharacterLocomotion = GetComponentInParent<UltimateCharacterLocomotion>();
            m_Character = m_CharacterLocomotion != null ? m_CharacterLocomotion.gameObject : m_Item != null ? m_Item.Character : null;
            m_CharacterTransform = m_Character != null ? m_Character.transform : null;
            m_Inventory = m_Character != null ? m_Character.GetComponent<InventoryBase>() : null;
        }

        protected virtual void Start() { }
        public virtual void Equip() { }
        public virtual void Unequip() { }
        protected virtual void OnDestroy() { }
    }

    public class UsableItem : ItemAction
    {
        [SerializeField] protected ItemDefinitionBase m_ConsumableItemDefinition;
        [SerializeField] protected float m_UseRate = 0.1f;
        protected bool m_InUse, m_UsePending;
        protected float m_NextAllowedUseTime;

        public ItemDefinitionBase ConsumableItemDefinition { get => m_ConsumableItemDefinition; set => m_ConsumableItemDefinition = value; }

        public virtual bool CanUseItem(ItemAbility itemAbility, UseAbilityState abilityState) => Time.time >= m_NextAllowedUseTime;
        public virtual void StartItemUse(ItemAbility useAbility) { m_InUse = true; m_UsePending = true; }
        public virtual void UseItem() { m_UsePending = false; m_NextAllowedUseTime = Time.time + m_UseRate; }
        public virtual void UseItemUpdate() { }
        public virtual void ItemUseComplete() { m_UsePending = false; }
        public virtual bool CanStopItemUse() => true;
        public virtual int GetItemSubstateIndex() => m_InUse ? 1 : -1;
        public virtual void StopItemUse() { m_InUse = false; m_UsePending = false; }
        public virtual bool IsItemInUse() => m_InUse;
        public virtual bool IsItemUsePending() => m_UsePending;
        public virtual IItemIdentifier GetConsumableItemIdentifier() => m_ConsumableItemDefinition != null ? m_ConsumableItemDefinition.CreateItemIdentifier() : null;
        public virtual int GetConsumableItemIdentifierAmount() => m_Inventory == null ? 0 : m_Inventory.GetItemIdentifierAmount(GetConsumableItemIdentifier());
        public virtual void RemoveConsumableItemIdentifierAmount() { }
    }
}
