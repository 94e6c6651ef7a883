/*
 * Presents the items of one InventoryContainer as a sorted, filtered list. Setup stores the parent
 * GameObject, registers event handlers once, and takes the container's item list. RefreshInventory
 * and SearchInventory first choose the source set: all items, the current category, or a search
 * match. Sort then drops zero-quantity entries and applies the optional filter delegate. It orders
 * the result by the current key, reverses it when the ascending flag is set, assigns it to Data
 * and regenerates the holders. Inventory change events are global, while the category, search,
 * sort and click events are scoped to parentObject. OnDisable unregisters all of them and clears
 * the flag, so the next Setup registers them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class InventoryContainerUI : ListAdapter<InventoryItem>
    {
        /// <summary>
        /// None has no case in Sort, so the list keeps the order left by filtering.
        /// </summary>
        public enum SortBy
        {
            Name,
            Price,
            Level,
            Quantity,
            Favorite,
            None
        }

        public delegate List<InventoryItem> FilterInventory(List<InventoryItem> inventory);

        public FilterInventory filterInventory;
        protected InventoryContainer inventory;
        public bool ignoreCats;
        protected List<InventoryItem> sortedInventory = new List<InventoryItem>();
        /// <summary>
        /// The default sort is by unlock level, with ascending false.
        /// </summary>
        SortBy currentSort = SortBy.Level;
        bool ascending;
        bool isSetup;

        public GameObject parentObject { get; set; }

        public InventoryContainer inventoryContainer
        {
            get
            {
                return inventory;
            }
        }

        public int Index { get; set; }

        public Category parentCat { get; set; }

        public Category subCat { get; set; }

        public virtual void Setup(GameObject parentGO, InventoryContainer inventory)
        {
            // parentObject has to be set before OnSetup, because OnSetup registers the scoped
            // events on it.
            parentObject = parentGO;
            OnSetup();
            this.inventory = inventory;

            if (inventory != null)
                sortedInventory = inventory.inventory;

            RefreshInventory();
        }

        public virtual void SetFiter(FilterInventory filter)
        {
            filterInventory = filter;
        }

        protected virtual void OnSetup()
        {
            if (isSetup)
                return;

            isSetup = true;

            EventHandler.RegisterEvent<InventoryItem>("OnInventoryItemChanged", OnInventoryItemChanged);
            EventHandler.RegisterEvent<InventoryContainer, InventoryItem>("OnInventoryChanged", OnInventoryChanged);
            EventHandler.RegisterEvent<InventoryItemHolder>(parentObject, "OnItemClicked", OnItemClicked);
            EventHandler.RegisterEvent<Category>(parentObject, "OnChangeCategory", OnChangeCategory);
            EventHandler.RegisterEvent<string>(parentObject, "OnSearchInventory", SearchInventory);
            EventHandler.RegisterEvent<SortBy, bool>(parentObject, "OnSortInventory", SortInventory);
        }

        protected virtual void OnDisable()
        {
            // This guard makes disabling before any Setup a no-op and prevents unregistering
            // twice.
            if (!isSetup)
                return;

            isSetup = false;

            EventHandler.UnregisterEvent<InventoryItem>("OnInventoryItemChanged", OnInventoryItemChanged);
            EventHandler.UnregisterEvent<InventoryContainer, InventoryItem>("OnInventoryChanged", OnInventoryChanged);
            EventHandler.UnregisterEvent<InventoryItemHolder>(parentObject, "OnItemClicked", OnItemClicked);
            EventHandler.UnregisterEvent<Category>(parentObject, "OnChangeCategory", OnChangeCategory);
            EventHandler.UnregisterEvent<string>(parentObject, "OnSearchInventory", SearchInventory);
            EventHandler.UnregisterEvent<SortBy, bool>(parentObject, "OnSortInventory", SortInventory);
        }

        public virtual void OnChangeCategory(Category category)
        {
            if (category == null)
                return;

            // Choosing a parent category clears the subcategory. Any other type keeps the current
            // parent and narrows to the new subcategory.
            if (category.categoryType == Category.Type.Parent)
            {
                parentCat = category;
                subCat = null;
            }
            else
                subCat = category;

            // The refresh is restarted as a 0.02 s delayed call, so several category changes in
            // quick succession cause a single rebuild. The call is made by name, so the method
            // must keep the name RefreshInventory.
            CancelInvoke("RefreshInventory");
            Invoke("RefreshInventory", 0.02f);
        }

        void OnInventoryChanged(InventoryContainer inventory, InventoryItem inventoryItem)
        {
            if (inventory != this.inventory)
                return;

            // A change event without an item means the container changed as a whole, so the list
            // is rebuilt.
            if (inventoryItem == null)
            {
                RefreshInventory();
                return;
            }

            // An item that already has a row is removed once its quantity drops below 1, and is
            // otherwise just redrawn. An item with no row causes a full rebuild only when its
            // quantity is positive, so it appears where the sort and filters place it.
            if (holders.FirstOrDefault(i => i.item == inventoryItem) != null)
            {
                if (inventoryItem.Quantity < 1)
                    RemoveItem(inventoryItem);
                else
                    RefreshItem(inventoryItem);
            }
            else if (inventoryItem.Quantity > 0)
                RefreshInventory();
        }

        void OnInventoryItemChanged(InventoryItem inventoryItem)
        {
            
        }

        protected virtual void OnItemClicked(InventoryItemHolder inventoryItemUI)
        {

        }

        public virtual void SortInventory(SortBy sortBy, bool ascending = false)
        {
            this.ascending = ascending;
            currentSort = sortBy;
            Sort();
        }

        protected void TryFilterInventory()
        {
            // The delegate receives the list after zero-quantity entries are dropped, and its
            // result replaces the list.
            if (filterInventory != null)
                sortedInventory = filterInventory(sortedInventory);
        }

        public virtual void Sort()
        {
            // Sort works on whatever sortedInventory currently holds. A sort event after a search
            // therefore reorders the search results rather than the category view.
            sortedInventory = sortedInventory.Where(x => x.Quantity > 0).ToList();
            TryFilterInventory();

            switch (currentSort)
            {
                case SortBy.Level:
                    // OrderBy puts the smallest value first. The ascending flag then reverses
                    // this, so Level with ascending true lists the highest unlock level first.
                    sortedInventory = sortedInventory.OrderBy(i => i.Item.UnlockLevel).ToList();
                    break;
                case SortBy.Name:
                    sortedInventory = sortedInventory.OrderBy(i => (i.Item as ShopItem).ItemName).ToList();
                    break;
                case SortBy.Price:
                    sortedInventory = sortedInventory.OrderBy(i => (i.Item as ShopItem).Price).ToList(); ;
                    break;
                case SortBy.Quantity:
                    // This orders by the Quantity of the item cast to ShopItem, not by the
                    // InventoryItem's own quantity.
                    sortedInventory = sortedInventory.OrderBy(i => (i.Item as ShopItem).Quantity).ToList(); ;
                    break;
                case SortBy.Favorite:
                    // false sorts before true, so favourites come last unless the list is
                    // reversed.
                    sortedInventory = sortedInventory.OrderBy(i => i.IsFavorite).ToList();
                    break;
            }

            if (ascending)
                sortedInventory.Reverse();
            Data = sortedInventory;

            RegenerateHolders();
        }

        public virtual void RefreshInventory()
        {
            if (inventory != null)
            {
                // ignoreCats takes the whole container. Otherwise && binds before ||. An item is
                // kept when both its category and parent match. When no subcategory is set, every
                // item under parentCat is kept.
                if (ignoreCats == true) sortedInventory = inventory.inventory;
                else sortedInventory = inventory.inventory.FindAll(ii => { return ii.Item != null && ii.Item.category == subCat && ii.Item.parentCategory == parentCat || subCat == null && ii.Item.parentCategory == parentCat; }).ToList();
            }
            else
                sortedInventory = new List<InventoryItem>();

            Sort();
        }

        public virtual void SearchInventory(string term)
        {
            if (inventory != null)
                sortedInventory = inventory.inventory.FindAll(ii => { return (ii.Item as ShopItem) != null && !(ii.Item as ShopItem).hidden && ii.Item.ItemName.ToLower().Contains(term.ToLower()); }).ToList();
            else
                sortedInventory = new List<InventoryItem>();

            Sort();
        }

        public void UpdateExistingHolders()
        {
            // This redraws the current rows without rebuilding the list.
            RefreshHolders();
        }
    }
}
