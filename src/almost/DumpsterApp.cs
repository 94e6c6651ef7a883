/*
 * Sells items out of the PC shop's inventory. The list shows only shop items that pass Filter,
 * sorted by quantity. Clicking a row raises OnClickedDI and fills DumpsterDetails, and SellItem
 * removes the item and updates the list. The cash label listens to the global OnCashChanged event.
 * OnShow resolves the shop from the HighOS PC, then selects the first available category and
 * clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class DumpsterApp : InventoryApp
    {
        public DumpsterDetails dumpsterDetails;
        public MarketNotificationV3 notification;
        public DumpsterItemHolder selectedDI;
        public Text accBalance;
        public Shop shop;

        protected override void OnEnable()
        {
            base.OnEnable();

            Opsive.Shared.Events.EventHandler.RegisterEvent<Shop>("OnCashChanged", UpdateBalance);
            Opsive.Shared.Events.EventHandler.RegisterEvent<DumpsterItemHolder>(gameObject, "OnClickedDI", OnDIClicked);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Opsive.Shared.Events.EventHandler.UnregisterEvent<Shop>("OnCashChanged", UpdateBalance);
            Opsive.Shared.Events.EventHandler.UnregisterEvent<DumpsterItemHolder>(gameObject, "OnClickedDI", OnDIClicked);
        }

        public override void OnShow(App app, object paramData)
        {
            // Repeating the base guard keeps a second show from redoing the shop lookup, category
            // choice and selection reset.
            if (IsShown)
                return;

            shop = app.highOS.m_PC.Shop;
            base.OnShow(app, paramData);

            OnCategoryChanged(primary.FirstAvailableCat);
            UpdateBalance(null);
            OnDIClicked(null);
        }

        protected override void OnCategoryChanged(Category cat)
        {
            // A parent category moves the selection to its first subcategory and announces it on
            // the app object. A parent with no subcategories, or one that is not a ParentCategory,
            // leaves lastSubCat as it was.
            if(cat.categoryType == Category.Type.Parent)
            {
                lastPCat = cat as ParentCategory;
                if(lastPCat != null && lastPCat.subCategories.Count > 0)
                {
                    lastSubCat = lastPCat.subCategories[0];
                    Opsive.Shared.Events.EventHandler.ExecuteEvent<Category>(app.gameObject, "OnCategoryChanged", lastSubCat);
                }
            }
            else
            {
                lastSubCat = cat;
            }
        }

        public override void GetInventories(GameObject player)
        {
            shop = app.highOS.m_PC.Shop;

            Primary = shop.shopInventory;

            primary.SetFiter(Filter);
            primary.SortInventory(InventoryContainerUI.SortBy.Quantity);
        }

        /// <summary>
        /// Only inv1 contributes: its parent categories for the filtered items, without duplicates,
        /// ordered by ascending priority. A null inv1 gives an empty list.
        /// </summary>
        public override List<Category> GetCategories(InventoryContainer inv1, InventoryContainer inv2)
        {
            List<ParentCategory> tmp = new List<ParentCategory>();

            if (inv1 != null)
                tmp = tmp.Concat(inv1.GetParentCategories(Filter(inv1.inventory))).Distinct().ToList();

            tmp = tmp.OrderBy(c => c.priority).ToList();

            return tmp.Cast<Category>().ToList();
        }

        private List<InventoryItem> Filter(List<InventoryItem> inventory)
        {
            // Keeps entries that have an Item, and keeps strain items only when their weed is set.
            return inventory.FindAll(x => x.Item != null && (!(x.Item is StrainItem) || (x.Item as StrainItem).weed != null));
        }

        private void OnDIClicked(DumpsterItemHolder iiUI)
        {
            selectedDI = iiUI;
            if(iiUI != null)
                dumpsterDetails.SelectedItem(this, iiUI.item);
            else
                dumpsterDetails.SelectedItem(this, null);
        }

        private void RefreshList()
        {
            primary.UpdateExistingHolders();
        }

        private void UpdateBalance(Shop shop)
        {
            // The Shop argument is ignored; the label always shows the global cash, so 1500
            // becomes "$1500".
            accBalance.text = "$" + Singleton<Main>.Instance.Cash.ToString();
        }

        public void SellItem(InventoryItem item)
        {
            notification.Show("WE GOT YOUR JUNK IN THE F***ING TRUNK!");
            Primary.Remove(item.Item, item.SimpleQuality, item.quantity);

            // The selected holder's quantity is read after the removal. Below 1, the selection is
            // cleared and the row removed; otherwise the same holder is selected again so the
            // details refresh.
            if (selectedDI.item.quantity < 1)
            {
                OnDIClicked(null);
                primary.RemoveItem(item);
                primary.RefreshInventory();
            }
            else
            {
                OnDIClicked(selectedDI);
            }

            RefreshList();
        }
    }
}
