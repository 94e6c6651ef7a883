/*
 * A scrolling HUD inventory that lists the items of either the player's own inventory or its shop
 * inventory, filtered by category, and lets the player scroll, pick and equip or use one with
 * Rewired input. Show locks an optional category, stores a filter and target, and raises
 * OnChangeInventorySource. This component handles that event itself in ChangeInventorySource to
 * choose the active container and run Setup. Setup fills Data, RefreshInventory narrows it to the
 * current category, and RefreshList applies filters, rebuilds holders and restores the selection.
 * Item changes, orders and category tabs arrive as events and rerun the same refresh steps.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Items.Actions.Impact;
using Opsive.UltimateCharacterController.StateSystem;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace almost {
public class HUDSlidingInventory : SlidingInventory<InventoryItem>, IActionProvider {

    public Text itemName;

    /// <summary>
    /// The caller-supplied filter that Show stores. TryFilterInventory applies it to Data on each
    /// RefreshList, after category filtering.
    /// </summary>
    public delegate List<InventoryItem> FilterInventory(List<InventoryItem> inventory);
    public delegate void SelectItemHandler(InventoryItem item);
    /// <summary>
    /// Raised by TryUse with the chosen item, after that item's inventoryContainer is set to the
    /// shown inventory.
    /// </summary>
    public event SelectItemHandler onSelectItem;

    public FilterInventory filterInventory;
    public InventorySwitchButton[] switchButtons;

	public ActionSet actions;
	public CategoryTabList catTabs;

    protected Category category { get; set; }
    /// <summary>
    /// The category passed to Show. When set, SetupCatButtons offers no tabs, and the
    /// three-argument Setup switches the list straight to that category.
    /// </summary>
    private Category lockedCategory;

    private InventoryContainer inventory;
    private PlayerInventory playerInventory;

    /// <summary>
    /// The parent categories present in the current Data, in tab order. SetupCatButtons rebuilds
    /// it, and the three-argument Setup uses it to map a category to a tab index.
    /// </summary>
    List<Category> availableCats;
    
    /// <summary>
    /// True only when the character's ShopTracker has a current shop not flagged notAshop. It reads
    /// m_Character, which Show sets.
    /// </summary>
    private bool PlayerInShop { get { return m_Character.GetCachedComponent<ShopTracker>().currentShop != null && !m_Character.GetCachedComponent<ShopTracker>().currentShop.notAshop; } }

    private InventoryItem selectedItem;
    private GameObject target;

	public List<ActionBase> Actions { get { return actions.actions; } }
	public GameObject ActionTarget { get { return gameObject; } }
    /// <summary>
    /// The label shown for the action set switches between the shop and personal inventory,
    /// depending on PlayerInShop.
    /// </summary>
    public string ActionName { get { return (PlayerInShop ? "Shop" : "Personal") + " Inventory"; } } 

	public Image[] actionGlyphs;

	/// <summary>
	/// Registers the global events, plus the click and category events scoped to this object.
	/// OnCancel hides the panel.
	/// </summary>
	protected virtual void OnEnable()
    {
        EventHandler.RegisterEvent<InventoryItem>("OnInventoryItemChanged", OnInventoryChanged);
        EventHandler.RegisterEvent<HUDInventoryItemHolder>(gameObject, "OnItemClicked", OnItemClicked);
        EventHandler.RegisterEvent<Category>(gameObject, "OnChangeCategory", OnChangeCategory);
        EventHandler.RegisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
        EventHandler.RegisterEvent<InventoryContainer>("OnOrderReceived", OnOrderReceived);
		EventHandler.RegisterEvent("OnCancel", Hide);
    }

    protected virtual void OnDisable()
    {
        EventHandler.UnregisterEvent<InventoryItem>("OnInventoryItemChanged", OnInventoryChanged);
        EventHandler.UnregisterEvent<HUDInventoryItemHolder>(gameObject, "OnItemClicked", OnItemClicked);
        EventHandler.UnregisterEvent<Category>(gameObject, "OnChangeCategory", OnChangeCategory);
        EventHandler.UnregisterEvent<InventoryContainer>("OnChangeInventorySource", ChangeInventorySource);
        EventHandler.UnregisterEvent<Shop>("OnShopInventoryChanged", OnShopChanged);
        EventHandler.UnregisterEvent<InventoryContainer>("OnOrderReceived", OnOrderReceived);
		EventHandler.UnregisterEvent("OnCancel", Hide);

        if (playerInventory != null)
            EventHandler.RegisterEvent<Shop>(playerInventory.gameObject, "OnShopChanged", OnShopChanged);
    }

    public virtual void OnChangeCategory(Category category)
    {
        this.category = category;
        RefreshInventory();
        RefreshList();
    }

    /// <summary>
    /// Refreshes only when the order is for the container currently shown.
    /// </summary>
    public void OnOrderReceived(InventoryContainer ic)
    {
        if (ic == inventory)
        {
            RefreshInventory();
            RefreshList();
        }
    }

    public void OnShopChanged(Shop shop)
    {
        if (gameObject.activeInHierarchy)
        {
            SetupInventorySwitchButtons();
        }
    }

    /// <summary>
    /// Updates one item in place instead of rebuilding. An item already shown is refreshed, or
    /// removed once its quantity drops below 1. A new item is added only if it has quantity,
    /// belongs to the shown container, and matches the current category or its parent (or any
    /// category when none is set).
    /// </summary>
    private void OnInventoryChanged(InventoryItem inventoryItem)
    {
        var holder = holders.FirstOrDefault(i => i.item == inventoryItem);
        if (holder != null)
        {
            if (inventoryItem.Quantity < 1)
            {
                RemoveItem(inventoryItem);
                return;
            }
            holder.RefreshViews();
            return;
        }
        if (inventoryItem.Quantity > 0 && inventory != null && inventory.inventory.Contains(inventoryItem) && inventoryItem.Item != null
            && (category == null || inventoryItem.Item.category == category || inventoryItem.item.parentCategory == category))
            AddItem(inventoryItem);
    }

    protected virtual void OnItemClicked(HUDInventoryItemHolder itemHolder)
    {
        ScrollTo(GetHolderIndex(itemHolder));
    }

	/// <summary>
	/// The last selected index, kept across rebuilds so RefreshList can restore the selection; -1
	/// means none.
	/// </summary>
	int previousIndex = -1;

    /// <summary>
    /// Reads holders by the same index as Data, so holders must be regenerated after Data changes.
    /// An out-of-range index, such as 0 on an empty list, clears selectedItem, so Select input then
    /// does nothing.
    /// </summary>
    public override void SetActiveIndex(int index)
    {
        base.SetActiveIndex(index);
        
        if (index < Data.Count && index >= 0)
        {
			var holder = holders[index];
			selectedItem = holder.item;
			itemName.text = selectedItem.Item.ItemName.ToUpper();
        }
		else
			selectedItem = null;
    }

	Player m_Player;

	/// <summary>
	/// This OnSwimming registration lasts for the object's lifetime and is removed in OnDestroy,
	/// unlike the ones made in OnEnable.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// This can be null before Rewired is ready; ProcessInput and Show fetch the player again
		// later.
		m_Player = ReInput.players.GetPlayer (0);
        
		Singleton<UI>.Instance.HudInventory = this;

        EventHandler.RegisterEvent ("OnSwimming", Hide);
	}

	private void Start() {
		Hide();
	}

    /// <summary>
    /// Loads every item with quantity from the container. When a category is locked, it narrows
    /// Data to the current category before the list is rebuilt. Category tabs are then rebuilt from
    /// the resulting Data.
    /// </summary>
    public virtual void Setup(InventoryContainer inventory)
    {
        this.inventory = inventory;
        if (inventory != null)
            Data = inventory.inventory.FindAll(ii => ii.Quantity > 0);
        else
            Data = new List<InventoryItem>();

		if (lockedCategory != null)
			RefreshInventory();
        RefreshList();
        SetupCatButtons();
    }

	/// <summary>
	/// The order matters: the category is set before Setup so RefreshInventory uses it, and Setup
	/// runs first so availableCats exists. With a locked category, the list switches to subCategory
	/// if given, or else to category. Otherwise it selects the tab of the current category, or the
	/// first tab.
	/// </summary>
	public void Setup(InventoryContainer inventory, ParentCategory category, Category subCategory)
    {
        if (category != null)
            this.category = category;
        Setup(inventory);
        if (lockedCategory != null)
            OnChangeCategory(subCategory == null ? category : subCategory);
        else if (this.category != null && availableCats.Contains(this.category))
        {
            var index = availableCats.IndexOf(this.category);
            catTabs.SetActiveIndex(index);
        }
        else if (availableCats.Count > 0)
            catTabs.SetActiveIndex(0);
    }

    public virtual void RefreshInventory()
    {
        // Null items, items without Item data and empty stacks are dropped. A null category
        // matches only items whose category or parentCategory is null.
        if (inventory != null)
            Data = inventory.inventory.FindAll(ii =>  ii != null && ii.Item != null && ii.Quantity > 0 && (ii.Item.category == category || ii.item.parentCategory == category)).ToList();
        else
            Data = new List<InventoryItem>();
    }

    /// <summary>
    /// The caller's filter runs first. Then, in simple mode outside a shop and with no locked
    /// category, placeable items are hidden.
    /// </summary>
    private void TryFilterInventory()
    {
        if (filterInventory != null)
            Data = filterInventory(Data);
        if (Main.Simple && !PlayerInShop && lockedCategory == null)
            Data = Data.FindAll(ii => ii.Item.use != BI.Use.Place).ToList();
    }

    /// <summary>
    /// If the previously selected item is still listed, its new index is used, so the selection
    /// follows the item. For example, an item at index 3 moves to 1 after two earlier items drop
    /// out. Otherwise the stored index is reused if it is still in range, or else the selection
    /// resets to 0. On an empty list, SetActiveIndex(0) clears the selection and the name shows the
    /// empty text.
    /// </summary>
    public virtual void RefreshList()
    {
        TryFilterInventory();
        RegenerateHolders();

		if (Data.Contains (selectedItem))
			previousIndex = Data.IndexOf (selectedItem);

        if(previousIndex < Data.Count && previousIndex >= 0)
		{
			SetActiveIndex(previousIndex);
			InstantScrollTo(previousIndex);
		}
		else
		{
			InstantScrollTo(0);
			SetActiveIndex(0);
		}
        
        if (Data.Count < 1)
            itemName.text = "INVENTORY EMPTY";
    }

    protected void SetupCatButtons()
    {
        // lockedCategory is tested through its implicit bool conversion. A locked category, a
        // missing container or no parent categories all give an empty tab list.
        if (lockedCategory || inventory == null || inventory.GetParentCategories(Data) == null)
        {
            availableCats = new List<Category>();
			catTabs.Setup(gameObject, availableCats);
            return;
        }
        
		availableCats = inventory.GetParentCategories(Data).Cast<Category>().ToList();
		catTabs.Setup(gameObject, availableCats);
        catTabs.SetCatIndex(category);
    }

    /// <summary>
    /// Slot 0 shows the previous-category glyph and slot 1 the next-category glyph, each only when
    /// GlyphManager returns one. Hiding turns off every slot.
    /// </summary>
    private void ShowActionGlyphs(bool isShow)
    {
        if (isShow)
        {
            var prev = Singleton<GlyphManager>.Instance.GetGlyphForAction("Prev Cat");
            if (prev != null)
            {
                actionGlyphs[0].sprite = prev;
                actionGlyphs[0].gameObject.SetActive(true);
            }
            var cont = Singleton<GlyphManager>.Instance.GetGlyphForAction("Next Cat");
            if (cont != null)
            {
                actionGlyphs[1].sprite = cont;
                actionGlyphs[1].gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (var img in actionGlyphs)
                img.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The pending simple-mode switch to the shop inventory. It is cancelled and replaced on each
    /// call, so repeated calls within 0.1 s collapse into one Setup.
    /// </summary>
    ScheduledEventBase switchEvent;

    public void SetupInventorySwitchButtons()
    {
        // In simple mode the list shows the shop inventory and both switch buttons are hidden,
        // after a 0.1 s delay.
        if (Main.Simple)
        {
            if (switchEvent != null)
                SchedulerBase.Cancel(switchEvent);
            switchEvent = SchedulerBase.Schedule(0.1f, () => {
                Setup(playerInventory.ShopInventory);
                switchButtons[0].gameObject.SetActive(false);
                switchButtons[1].gameObject.SetActive(false);
                switchEvent = null;
            });
        }
        else
        {
            // Outside simple mode the buttons point at the two containers, and any other container
            // being shown is replaced by the personal one.
            switchButtons[0].Setup(playerInventory);
            switchButtons[1].Setup(playerInventory.ShopInventory);
            if (inventory != playerInventory && inventory != playerInventory.ShopInventory)
                Setup(playerInventory);
        }
    }

    /// <summary>
    /// Handles the event raised by Show. useShopInventory is set when the given container is the
    /// shop one, and the shown inventory becomes ActiveInventory. A locked parent category is
    /// passed as the category; any other locked category is passed as the subcategory.
    /// </summary>
    public void ChangeInventorySource(InventoryContainer baseInventory)
    {
        playerInventory.useShopInventory = playerInventory.ShopInventory == baseInventory;
        inventory = playerInventory.ActiveInventory;
        if (lockedCategory != null && lockedCategory.categoryType == Category.Type.Parent)
            Setup(inventory, lockedCategory as ParentCategory, null);
        else
            Setup(inventory, null, lockedCategory);
    }

    public void OnDrag() { }

    protected override void Update() {
        base.Update();
        ProcessInput();
    }

	GameObject m_Character;

	/// <summary>
	/// No input is read until Rewired is ready. The player is fetched lazily and that frame is
	/// skipped.
	/// </summary>
	private void ProcessInput() {
		if (m_Player == null) {
			if (ReInput.isReady)
				m_Player = ReInput.players.GetPlayer (0);

			return;
		}

		// A positive scroll axis moves to the previous item and a negative one to the next.
		if (m_Player.GetAxis("Scroll Items") > 0) {
            MasterAudio.PlaySoundAndForget("inventoryScroll");
			ScrollTo(activeIndex - 1);
		}
		if (m_Player.GetAxis("Scroll Items") < 0) {
            MasterAudio.PlaySoundAndForget("inventoryScroll");
			ScrollTo(activeIndex + 1);
		}

        if (Main.Simple) {
            if (m_Player.GetButtonDown("Inv")) {
                MasterAudio.PlaySoundAndForget("inventoryHide");
                Hide();
            }
        }
        else if (m_Player.GetButtonDown("Inventory") )
        {
            // The Inventory button toggles between sources. If the first button is selected and
            // the second is shown, the second is clicked; otherwise the first is.
            if (switchButtons[0].IsSelected && switchButtons[1].gameObject.activeInHierarchy)
                switchButtons[1].OnClick();
            else
                switchButtons[0].OnClick();
        }

		// Select needs a selected item that has data and quantity. A usable item is equipped
		// unless a target was given; items with no use, or any item when a target exists, go
		// through TryUse.
		if (m_Player.GetButtonDown("Select") && selectedItem != null && selectedItem.Item != null && selectedItem.Quantity > 0) {
			MasterAudio.PlaySoundAndForget("inventorySelect");

            if (selectedItem.Item.use != BI.Use.None && target == null) {
                TryEquip();
            }
            else {
				TryUse();
            }
		}

		if (m_Player.GetButtonDown ("Cancel")) {
            MasterAudio.PlaySoundAndForget("inventoryHide");
			Hide();
		}
	}

    public void TryEquip()
    {
        if(selectedItem != null && selectedItem.Item.use != BI.Use.None)
        {
            // The container is recorded on the item before the equip ability starts with it.
            selectedItem.inventoryContainer = inventory;

            playerInventory.gameObject.GetComponent<UltimateCharacterLocomotion>().GetAbility<EquipInventoryItem>().StartAbility(selectedItem);

            Hide();
        }
    }

    /// <summary>
    /// Sends UseInventoryItem to the target when there is one, then raises onSelectItem; in either
    /// case the panel hides.
    /// </summary>
    public void TryUse()
    {
        if (target != null)
        {
            EventHandler.ExecuteEvent<InventoryItem>(target, "UseInventoryItem", selectedItem);
        }
        selectedItem.inventoryContainer = inventory;
        if (onSelectItem != null)
            onSelectItem(selectedItem);
        Hide();
    }

    public void Show(GameObject player, Category cat, GameObject target, FilterInventory filterInventory)
    {
		// If Rewired isn't ready, this returns without showing the panel and only fetches the
		// player for a later call.
		if (m_Player == null) {
			if (ReInput.isReady)
				m_Player = ReInput.players.GetPlayer (0);

			return;
		}
        MasterAudio.PlaySound("inventoryShow");

        m_Character = player;
        this.filterInventory = filterInventory;
        gameObject.SetActive(true);
        this.target = target;
        itemName.text = "";
        lockedCategory = cat;
        // m_Character and playerInventory must be set before SetupInventorySwitchButtons and the
        // source event, because both read them.
        playerInventory = player.GetComponent<PlayerInventory>();

		EventHandler.ExecuteEvent<IActionProvider, bool>("OnShowActions", this, true);
        SetupInventorySwitchButtons();

        // Keeps the previously shown container if it is one of this player's; otherwise the panel
        // starts on the personal inventory.
        if(inventory != null && (inventory == playerInventory || inventory == playerInventory.ShopInventory))
            EventHandler.ExecuteEvent<InventoryContainer>("OnChangeInventorySource", inventory);
        else
            EventHandler.ExecuteEvent<InventoryContainer>("OnChangeInventorySource", playerInventory);
        
		EventHandler.RegisterEvent<Shop>(player, "OnShopInventoryChanged", OnShopChanged);

		StateManager.SetState(m_Character, "InventoryOpen", true);
    }

    /// <summary>
    /// Does nothing when already hidden. The InventoryOpen state is cleared 0.2 s later rather than
    /// at once.
    /// </summary>
    public void Hide()
    {
        if (!gameObject.activeInHierarchy)
            return;

        gameObject.SetActive(false);
		EventHandler.ExecuteEvent<IActionProvider, bool>("OnShowActions", this, false);
		SchedulerBase.Schedule(0.2f, () => {
			StateManager.SetState(m_Character, "InventoryOpen", false);
		});
    }

    private void OnDestroy() {
        EventHandler.UnregisterEvent("OnSwimming", Hide);
    }
}
}
