// Stand-in for Opsive's Item, ItemSlot and PerspectiveItem: an item component with its definition, identifier, slot and equipped state (equipping tells its actions), and the visible objects of each perspective.
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items
{
    public class Item : StateBehavior
    {
        [SerializeField] protected ItemDefinitionBase m_ItemDefinition;
        [SerializeField] protected int m_SlotID;
        [SerializeField] protected bool m_DominantItem = true;
        protected IItemIdentifier m_ItemIdentifier;
        protected bool m_Active;

        public ItemDefinitionBase ItemDefinition { get => m_ItemDefinition; set => m_ItemDefinition = value; }
        public IItemIdentifier ItemIdentifier { get => m_ItemIdentifier ?? m_ItemDefinition?.CreateItemIdentifier(); set => m_ItemIdentifier = value; }
        public int SlotID { get => m_SlotID; set => m_SlotID = value; }
        public bool DominantItem { get => m_DominantItem; set => m_DominantItem = value; }
        public PerspectiveItem FirstPersonPerspectiveItem { get; set; }
        public PerspectiveItem ThirdPersonPerspectiveItem { get; set; }
        /// <summary>
        /// A plain flag that only changes when set by hand in this stub; Opsive's Item switches its
        /// active perspective item when the character changes perspective.
        /// </summary>
        public bool FirstPersonPerspective { get; set; }
        public PerspectiveItem ActivePerspectiveItem => FirstPersonPerspective ? FirstPersonPerspectiveItem : ThirdPersonPerspectiveItem;
        public GameObject Character { get; set; }

        protected override void Awake()
        {
            base.Awake();
            var inventory = GetComponentInParent<Opsive.UltimateCharacterController.Inventory.InventoryBase>();
            if (inventory == null) return;
            Character = inventory.gameObject;
            inventory.AddItem(this);
        }

        public bool IsActive() => m_Active;
        public GameObject GetVisibleObject() => ActivePerspectiveItem != null ? ActivePerspectiveItem.GetVisibleObject() : null;

        public virtual void Equip(bool immediateEquip)
        {
            m_Active = true;
            foreach (var action in GetComponents<Actions.ItemAction>()) action.Equip();
            if (ActivePerspectiveItem != null && ActivePerspectiveItem.Object != null) ActivePerspectiveItem.Object.SetActive(true);
            EventHandler.ExecuteEvent(gameObject, "OnItemEquip", immediateEquip);
        }

        public virtual void Unequip()
        {
            m_Active = false;
            foreach (var action in GetComponents<Actions.ItemAction>()) action.Unequip();
            if (ActivePerspectiveItem != null && ActivePerspectiveItem.Object != null) ActivePerspectiveItem.Object.SetActive(false);
            EventHandler.ExecuteEvent(gameObject, "OnItemUnequip");
        }
    }

    public class PerspectiveItem : StateBehavior
    {
        [SerializeField] protected GameObject m_Object;
        public GameObject Object { get => m_Object; set => m_Object = value; }
        public virtual bool FirstPersonItem => false;
        public virtual GameObject GetVisibleObject() => m_Object;
    }

    public class ItemSlot : MonoBehaviour
    {
        [SerializeField] protected int m_ID;
        public int ID { get => m_ID; set => m_ID = value; }
    }
}
