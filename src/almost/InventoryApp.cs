/*
 * Runs a two-pane inventory screen: the primary pane shows the player's shop inventory and the
 * secondary pane shows the player's PlayerInventory itself. It listens on the app's GameObject for
 * item clicks, category changes and move, get, sell, add and dispose requests. Any request with
 * quantity -1 first opens the quantity popup, which calls the same kind of handler back with the
 * chosen amount. Source and target containers come from which pane's list holds the item, and the
 * bulk actions view is refreshed after each change. The last parent and subcategory are remembered
 * so the screen can reopen on them.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using UnityEngine;

namespace almost
{
    public class InventoryApp : AppLogic
    {
        /// <summary>
        /// Fallback parent category for OnShow, used only when no InventoryParams are passed and no
        /// category has been remembered yet.
        /// </summary>
        public ParentCategory pCat;
        public SortableInventoryUI primary;
        public InventoryContainerUI secondary;
        public InventoryItemBulkActionsUI actions;
        public InventorySearchSortUI searchSortUI;
        public InventoryQuantityPopupUI quantityPopup;

        /// <summary>
        /// When true, subcategories are never remembered or handed to the panes, so each pane
        /// filters by the parent category alone.
        /// </summary>
        public bool ignoreSubcat;

        /// <summary>
        /// Last holder reported by "OnItemClicked"; can be null, since SortableInventoryUI sends
        /// null when its list is empty.
        /// </summary>
        public InventoryItemHolder selectedII { get; set; }
        /// <summary>
        /// Filled by GetInventories before every Setup; Secondary is only assigned when Primary was
        /// found.
        /// </summary>
        protected virtual InventoryContainer Primary { get; set; }
        protected virtual InventoryContainer Secondary { get; set; }

        /// <summary>
        /// Written by OnCategoryChanged and read by OnShow to restore the previous view.
        /// </summary>
        protected ParentCategory lastPCat;
        protected Category lastSubCat;

        /// <summary>
        /// Every event is scoped to app.gameObject, so only senders targeting that same object
        /// reach these handlers; UnRegisterListeners must remove the identical delegates.
        /// </summary>
        protected override void RegisterListeners()
        {
            EventHandler.RegisterEvent<InventoryItemHolder>(app.gameObject, "OnItemClicked", OnItemClicked);
            EventHandler.RegisterEvent<Category>(app.gameObject, "OnCategoryChanged", OnCategoryChanged);
            EventHandler.RegisterEvent<InventoryItem, int>(app.gameObject, "MoveItem", MoveItem);
            EventHandler.RegisterEvent<InventoryItem, int>(app.gameObject, "GetItem", GetItem);
            EventHandler.RegisterEvent<InventoryItem, int>(app.gameObject, "SellItem", SellItem);
            EventHandler.RegisterEvent<InventoryItem, int>(app.gameObject, "AddItem", AddItem);
            EventHandler.RegisterEvent<InventoryItem, int>(app.gameObject, "DisposeItem", DisposeItem);
        }

        protected override void UnRegisterListeners()
        {
            EventHandler.UnregisterEvent<InventoryItemHolder>(app.gameObject, "OnItemClicked", OnItemClicked);
            EventHandler.UnregisterEvent<Category>(app.gameObject, "OnCategoryChanged", OnCategoryChanged);
            EventHandler.UnregisterEvent<InventoryItem, int>(app.gameObject, "MoveItem", MoveItem);
            EventHandler.UnregisterEvent<InventoryItem, int>(app.gameObject, "GetItem", GetItem);
            EventHandler.UnregisterEvent<InventoryItem, int>(app.gameObject, "SellItem", SellItem);
            EventHandler.UnregisterEvent<InventoryItem, int>(app.gameObject, "AddItem", AddItem);
            EventHandler.UnregisterEvent<InventoryItem, int>(app.gameObject, "DisposeItem", DisposeItem);
        }

        protected virtual void OnItemClicked(InventoryItemHolder iiUI)
        {
            selectedII = iiUI;
        }

        /// <summary>
        /// A parent category is remembered and its first subcategory becomes the remembered sub;
        /// any other category type is stored as the subcategory. Choosing a parent with
        /// subcategories [A, B] sets lastSubCat to A, and a later click on B sets it to B.
        /// </summary>
        protected virtual void OnCategoryChanged(Category cat)
        {
            if (cat.categoryType == Category.Type.Parent)
            {
                // The "as" cast yields null if the object is not a ParentCategory, which also
                // blocks the subcategory lookup below.
                lastPCat = cat as ParentCategory;
                if (!ignoreSubcat && lastPCat != null && lastPCat.subCategories.Count > 0)
                {
                    lastSubCat = lastPCat.subCategories[0];
                }
            }
            else if (!ignoreSubcat)
                lastSubCat = cat;
        }

        /// <summary>
        /// Passes the requested quantity to Remove without clamping it to what the source holds;
        /// the popup route calls back into MoveItem, not into this method.
        /// </summary>
        public void MoveItemOld(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                quantityPopup.Show(inventoryItem, "Move " + inventoryItem.Item.ItemName + "?", "MOVE", MoveItem);
                return;
            }
            var target = GetTarget(inventoryItem);
            // Add only runs when Remove reports success, so a failed removal never creates items
            // in the target.
            if (GetSource(inventoryItem).Remove(inventoryItem.Item, inventoryItem.SimpleQuality, quantity))
            {
                target.Add(inventoryItem.Item, inventoryItem.SimpleQuality, quantity);
            }
            if (actions != null)
                actions.RefreshView();
        }

        /// <summary>
        /// Moves stock from the pane whose list holds the item to the other pane.
        /// </summary>
        public void MoveItem(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                quantityPopup.Show(inventoryItem, "Move " + inventoryItem.Item.ItemName + "?", "MOVE", MoveItem);
                return;
            }
            var source = GetSource(inventoryItem);
            var target = GetTarget(inventoryItem);
            // Clamps to what the source holds: with 3 in stock and a request for 5, quant becomes
            // 3.
            var quant = source.Quantity(inventoryItem.Item, inventoryItem.SimpleQuality);
            if (quant > quantity)
                quant = quantity;
            if (source.Remove(inventoryItem.Item, inventoryItem.SimpleQuality, quant))
            {
                target.Add(inventoryItem.Item, inventoryItem.SimpleQuality, quant);
            }
            if (actions != null)
                actions.RefreshView();
        }

        /// <summary>
        /// Reverse of MoveItem: removes from the GetTarget container and adds to the GetSource
        /// container.
        /// </summary>
        public void GetItem(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                // The popup sends its result back to GetItem, which goes target to source.
                quantityPopup.Show(inventoryItem, "Move " + inventoryItem.Item.ItemName + "?", "MOVE", GetItem);
                return;
            }
            var target = GetTarget(inventoryItem);
            var source = GetSource(inventoryItem);
            // Clamped against the target container's count, the one being drawn from here.
            var quant = target.Quantity(inventoryItem.Item, inventoryItem.SimpleQuality);
            if (quant > quantity)
                quant = quantity;
            if (target.Remove(inventoryItem.Item, inventoryItem.SimpleQuality, quant))
            {
                source.Add(inventoryItem.Item, inventoryItem.SimpleQuality, quant);
            }
            if (actions != null)
                actions.RefreshView();
        }

        /// <summary>
        /// Sells the requested amount, unclamped, from the container holding the item; cash is
        /// earned only if Remove succeeds.
        /// </summary>
        private void SellItem(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                quantityPopup.Show(inventoryItem, "Sell " + inventoryItem.Item.ItemName + "?", "SELL", SellItem);
                return;
            }
            if (GetSource(inventoryItem).Remove(inventoryItem.Item, inventoryItem.SimpleQuality, quantity))
            {
                // Profit is price times amount, scaled by the quality percentage: quality 80,
                // price 5 and 2 units give 8.
                var profit = inventoryItem.SimpleQuality * inventoryItem.Item.Price * quantity / 100;
                Singleton<Main>.Instance.EarnCash(profit);
                // The refresh happens only after a successful sale; a failed removal leaves the
                // view untouched.
                if (actions != null)
                    actions.RefreshView();
            }
        }

        /// <summary>
        /// Only adds to the item's current container; nothing is removed from either pane.
        /// </summary>
        private void AddItem(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                quantityPopup.Show(inventoryItem, "Sell " + inventoryItem.Item.ItemName + "?", "SELL", AddItem);
                return;
            }
            GetSource(inventoryItem).Add(inventoryItem.Item, inventoryItem.SimpleQuality, quantity);
            if (actions != null)
                actions.RefreshView();
        }

        /// <summary>
        /// Removes the amount, then drops the entry itself from the container's list once its own
        /// quantity is below 1.
        /// </summary>
        private void DisposeItem(InventoryItem inventoryItem, int quantity)
        {
            if (quantity == -1)
            {
                quantityPopup.Show(inventoryItem, "Dispose of " + inventoryItem.Item.ItemName + "?", "DISPOSE", DisposeItem);
                return;
            }
            GetSource(inventoryItem).Remove(inventoryItem.Item, inventoryItem.SimpleQuality, quantity);
            if (inventoryItem.Quantity < 1)
            {
                GetSource(inventoryItem).inventory.Remove(inventoryItem);
            }
            if (actions != null)
                actions.RefreshView();
        }

        /// <summary>
        /// The IsShown guard stops a second show from rebuilding the panes. Category precedence is
        /// explicit InventoryParams first, then the remembered lastPCat, then the pCat field with
        /// no subcategory.
        /// </summary>
        public override void OnShow(App app, object paramData)
        {
            if (IsShown)
                return;
            base.OnShow(app, paramData);
            // Must run before Setup, which receives Primary and Secondary.
            GetInventories(app.highOS.m_Character);
            if (paramData is InventoryParams)
            {
                var param = (InventoryParams)paramData;
                Setup(app.gameObject, Primary, Secondary, param.parentCat, ignoreSubcat ? null : param.subCat);
            }
            else if (lastPCat != null)
            {
                Setup(app.gameObject, Primary, Secondary, lastPCat, ignoreSubcat ? null : lastSubCat);
            }
            else
                Setup(app.gameObject, Primary, Secondary, pCat, null);
            // Gives the search field and sort buttons the same app object, so their events travel
            // on the object used by the other inventory events.
            searchSortUI.Setup(app.gameObject);
        }

        /// <summary>
        /// If the player has no PlayerInventory, Primary and Secondary keep their previous values.
        /// The secondary pane's ignoreCats is reset to false on every call.
        /// </summary>
        public virtual void GetInventories(GameObject player)
        {
            var pi = player.GetComponent<PlayerInventory>();
            if (pi != null)
            {
                Primary = pi.ShopInventory;
                if (Primary != null)
                    Secondary = pi;
            }
            secondary.ignoreCats = false;
        }

        /// <summary>
        /// Order matters: the bulk actions get both containers first, then the secondary pane gets
        /// its container and category. The category union is built next, and the primary pane is
        /// set up last with tab index 0 and the secondary with 1.
        /// </summary>
        public virtual void Setup(GameObject parentGO, InventoryContainer inventory, InventoryContainer inventory2, ParentCategory parentCategory, Category subCategory)
        {
            if (actions != null)
                actions.Setup(parentGO, inventory, inventory2);
            if (secondary != null)
            {
                secondary.Setup(parentGO, inventory2);
                // Reads as (subCategory == null || ignoreSubcat) ? parent : sub, so the secondary
                // pane falls back to the parent category.
                secondary.OnChangeCategory(subCategory == null || ignoreSubcat ? (Category)parentCategory : subCategory);
            }
            // Categories come from both containers, so the tabs cover items in either pane.
            var cats = GetCategories(inventory, inventory2);
            primary.Setup(parentGO, inventory, cats, parentCategory, ignoreSubcat ? null : subCategory);
            primary.Index = 0;
            if (secondary != null) secondary.Index = 1;
        }

        /// <summary>
        /// Builds the union of both containers' parent categories, removes duplicates, and sorts
        /// ascending by priority; OrderBy is stable, so ties keep inv1's order first. With inv1
        /// {Food 2, Tools 1} and inv2 {Tools 1, Seeds 3}, the result is Tools, Food, Seeds.
        /// </summary>
        public virtual List<Category> GetCategories(InventoryContainer inv1, InventoryContainer inv2)
        {
            var cats = new List<ParentCategory>();
            if (inv1 != null)
            {
                cats = cats.Concat(inv1.GetParentCategories(inv1.inventory)).Distinct().ToList();
            }

            if (inv2 != null)
            {
                cats = cats.Concat(inv2.GetParentCategories(inv2.inventory)).Distinct().ToList();
            }
            cats = cats.OrderBy(c => c.priority).ToList();
            return cats.Cast<Category>().ToList();
        }

        /// <summary>
        /// An item in the primary list, or any item when there is no secondary pane, belongs to the
        /// primary container; everything else maps to the secondary container.
        /// </summary>
        private InventoryContainer GetSource(InventoryItem ii)
        {
            if (primary.inventoryContainer.inventory.Contains(ii) || secondary == null)
            {
                return primary.inventoryContainer;
            }
            else
            {
                return secondary.inventoryContainer;
            }
        }

        /// <summary>
        /// Returns the opposite pane; without a secondary pane, source and target are both the
        /// primary container.
        /// </summary>
        private InventoryContainer GetTarget(InventoryItem ii)
        {
            if (primary.inventoryContainer.inventory.Contains(ii) && secondary != null)
            {
                return secondary.inventoryContainer;
            }
            else
            {
                return primary.inventoryContainer;
            }
        }
    }

    /// <summary>
    /// Passed as paramData to OnShow to open on a given category; subCat is dropped when
    /// ignoreSubcat is set.
    /// </summary>
    public class InventoryParams
    {
        public ParentCategory parentCat;
        public Category subCat;
    }

}
