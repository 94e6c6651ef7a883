/*
 * Extends the sortable inventory UI to show a player's personal or shop inventory, with one switch
 * button for each. Show stores the locked parent category and the player inventory, then raises
 * OnChangeInventorySource. It passes the current container if that belongs to the player, or else
 * the personal one. The handler, registered in OnSetup, only swaps the inventory field. A locked
 * category suppresses the category buttons, and subcategory buttons are not built.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost {
public class HUDSortableInventoryUI : SortableInventoryUI
{
    public InventorySwitchButton[] switchButtons;
    
    private ParentCategory lockedCategory;
    private PlayerInventory playerInventory;

    protected override void OnSetup()
    {
        base.OnSetup();
        EventHandler.RegisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventHandler.UnregisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
    }

    public void Show(GameObject player, ParentCategory cat)
    {
        lockedCategory = cat;
        playerInventory = player.GetComponent<PlayerInventory>();
        SetupInventorySwitchButtons();

        if (inventory != null && (inventory == playerInventory || inventory == playerInventory.ShopInventory))
            EventHandler.ExecuteEvent<InventoryContainer>("OnChangeInventorySource", inventory);
        else
            EventHandler.ExecuteEvent<InventoryContainer>("OnChangeInventorySource", playerInventory);
    }

    protected override void SetupCatButtons()
    {
        if (!lockedCategory)
            base.SetupCatButtons();
        else
            DestroyCatButtons();
    }

    private void DestroyCatButtons()
    {
    }

    protected override void SetupSubcatButtons()
    {
    }

    public void SetupInventorySwitchButtons()
    {
        switchButtons[0].Setup(playerInventory);
        switchButtons[1].Setup(playerInventory.ShopInventory);
    }

    /// <summary>
    /// Only assigns the field; no refresh happens here.
    /// </summary>
    public void ChangeInventorySource(InventoryContainer inventoryContainer)
    {
        inventory = inventoryContainer;
    }
}
}
