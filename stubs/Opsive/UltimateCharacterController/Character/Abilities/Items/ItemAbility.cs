// Stand-in for Opsive's ItemAbility and UseAbilityState: the base of abilities that act on items, with the item state index and the character's inventory.
using Opsive.UltimateCharacterController.Inventory;

namespace Opsive.UltimateCharacterController.Character.Abilities.Items
{
    public enum UseAbilityState { Start, Update, End }

    public abstract class ItemAbility : Ability
    {
        protected InventoryBase m_Inventory;
        protected int m_ItemStateIndex = -1;
        protected int m_ItemSubstateIndex;

        public virtual int ItemStateIndex { get => m_ItemStateIndex; set => m_ItemStateIndex = value; }
        public virtual int ItemSubstateIndex => m_ItemSubstateIndex;
        public virtual bool CanReceiveMultipleStarts => false;

        public override void Awake()
        {
            base.Awake();
            m_Inventory = m_GameObject.GetComponent<InventoryBase>();
        }
    }
}
