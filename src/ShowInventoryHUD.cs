/*
 * A concurrent ability that opens the HUD inventory for the player and lists only items whose
 * ShopItem has a use other than None. Input cannot start it while "Alt" is held. It starts only
 * when the HUD inventory object is inactive in the hierarchy and the action UI is not enabled.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.HUD;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UI = almost.UI;
using almost;

public class ShowInventoryHUD : Ability
{
    public override bool IsConcurrent => true;

    public override void Awake()
    {
        base.Awake();
    }

    public override bool CanInputStartAbility(PlayerInput playerInput)
    {
        // Holding "Alt" blocks an input start before any base input check runs.
        if(playerInput.GetButton("Alt"))
        {
            return false;
        }

        return base.CanInputStartAbility(playerInput);
    }

    public override bool CanStartAbility()
    {
        if (!base.CanStartAbility())
        {
            return false;
        }

        // Prevents starting while the inventory is already showing or the action UI is active.
        if (!UI.Instance.HudInventory.gameObject.activeInHierarchy && !UI.Instance.ActionUI.IsEnabled)
        {
            return true;
        }

        return false;
    }

    protected override void AbilityStarted()
    {
        base.AbilityStarted();

        // Shows the inventory for Main.Instance.Player rather than for this ability's own
        // character.
        UI.Instance.HudInventory.Show(Main.Instance.Player, null, null, FilterInventory);
    }

    private List<InventoryItem> FilterInventory(List<InventoryItem> inventory)
    {
        // Items that are not ShopItems fail the as-cast and are dropped, as are ShopItems whose
        // use is None; for example, a ShopItem with a use other than None is kept.
        return inventory.FindAll((i) => i.Item as ShopItem != null && (i.Item as ShopItem).use != ShopItem.Use.None).ToList();
    }
}
