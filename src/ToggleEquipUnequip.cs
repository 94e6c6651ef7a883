/*
 * Extends ToggleEquip with handlers for the character's inventory events, registered in Awake and
 * removed in OnDestroy. Equipping an item from another category makes this ability call
 * StartEquipUnequip with -1. Picking up an item of this ability's category can change which item
 * set the toggle equips next.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Actions;
using Opsive.UltimateCharacterController.StateSystem;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions.Modules.Deploy;

[DefaultStartType(AbilityStartType.ButtonDown), DefaultInputName("Toggle Item Equip")]
public class ToggleEquipUnequip : ToggleEquip
{
    public override void Awake()
    {
        base.Awake();

		EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
		EventHandler.RegisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);

    }
	
	void OnEquipItem(Item item, int q) {

		if (!item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID)) {

			m_EquipUnequipItemAbility.StartEquipUnequip(-1, true);

		}
	}

	void OnPickupItem(Item item, int q, bool b1, bool b2) {

		if (item.ItemDefinition.GetItemCategory().ID.Equals(m_ItemSetCategoryID)) {

			// The stored set index is replaced only when it is -1, or when no set is active and it
			// still holds 0. Otherwise the earlier value is kept. Example: with no active set and
			// m_PrevItemSetIndex 0, picking up such an item stores that item's set index.
			if ((m_EquipUnequipItemAbility.ActiveItemSetIndex == -1 && m_PrevItemSetIndex == 0) || m_PrevItemSetIndex == -1) {
				
				int index = m_ItemSetManager.GetItemSetIndex(item, m_ItemSetCategoryIndex, false);
				
				m_PrevItemSetIndex = index;
			}
		}
	}

	// Unregister the events when the object is destroyed.
	public override void OnDestroy()
	{
		base.OnDestroy();

		EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryEquipItem", OnEquipItem);
		EventHandler.UnregisterEvent<Item, int, bool, bool>(m_GameObject, "OnInventoryPickupItem", OnPickupItem);
	}
}
