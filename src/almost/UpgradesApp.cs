/*
 * Inventory-style upgrade shop for the PC's shop. It lists the shop's available upgrades against
 * the ones it owns, and it handles the BuyUpgrade and UseUpgrade events that item rows raise on
 * this object. After each change it refreshes the rows, the pie chart of popularity values and the
 * list of other shown values. It also writes an edited shop name back when disabled.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Inventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class UpgradesApp : InventoryApp
    {
        public MarketOrderDetailsUI orderDetails;
        public MarketNotificationV3 notification;
        public InputField shopName;
        public PieChartUI pieChart;
        public ShopValueAdapter valueAdapter;
        public Text accBalance;

        /// <summary>
        /// Taken from the PC that opened the app, in both OnShow and GetInventories.
        /// </summary>
        public Shop shop;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The balance listens globally, but the row events are scoped to this object, so only
            // this app's rows trigger purchases.
            EventHandler.RegisterEvent<Shop>("OnCashChanged", UpdateBalance);
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "BuyUpgrade", BuyUpgrade);
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseUpgrade", UseUpgrade);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<Shop>("OnCashChanged", UpdateBalance);
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "BuyUpgrade", BuyUpgrade);
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseUpgrade", UseUpgrade);

            // The name is written back only when a shop was loaded and the text changed.
            if (shop != null && shopName.text != shop.ShopName)
                shop.ShopName = shopName.text;
        }

        public override void OnShow(App app, object paramData)
        {
            // Ignores repeat show requests while already open.
            if (IsShown) return;

            // Assigned before base.OnShow so the shop is already set while the base method runs.
            shop = app.highOS.m_PC.Shop;

            base.OnShow(app, paramData);

            shopName.text = shop.ShopName;

            UpdateBalance(null);
            UpdatePieChart();
        }

        protected override void OnCategoryChanged(Category cat)
        {
            // Choosing a parent category re-raises the event for its first subcategory; the list
            // then shows items from that subcategory.
            if (cat.categoryType == Category.Type.Parent)
            {
                lastPCat = cat as ParentCategory;
                if (lastPCat != null && lastPCat.subCategories.Count > 0)
                {
                    lastSubCat = lastPCat.subCategories[0];
                    EventHandler.ExecuteEvent(app.gameObject, "OnCategoryChanged", lastSubCat);
                }
            }
            else
            {
                // A subcategory is simply remembered as the current one.
                lastSubCat = cat;
            }
        }

        public override void GetInventories(GameObject player)
        {
            // Available upgrades serve as the primary list and owned upgrades as the secondary
            // inventory.
            shop = app.highOS.m_PC.Shop;
            Primary = shop.structureController.availableUpgrades;
            Secondary = shop.structureController.upgradeInventory;
        }

        public void BuyUpgrade(InventoryItem upgradeInventoryItem)
        {
            UpgradeItem item = upgradeInventoryItem.Item as UpgradeItem;

            // Cash must cover the price; on failure nothing changes except the notification.
            if (item.price > Main.Instance.Cash)
            {
                notification.Show("You broke, son! Not enough cash to complete the purchase!");
                return;
            }

            Main.Instance.Cash -= item.price;
            shop.structureController.upgradeInventory.Add(item, 100, 1);
            // A bought upgrade is used right away, so buying always activates it.
            UseUpgrade(upgradeInventoryItem);
        }

        public void UseUpgrade(InventoryItem upgradeInventoryItem)
        {
            notification.Show("Upgraded to " + upgradeInventoryItem.Item.ItemName + "!");
            // The structure controller applies the upgrade, then the rows and chart are refreshed
            // to show the new state.
            shop.structureController.OnUseUpgrade(shop.structureController, upgradeInventoryItem.Item as UpgradeItem);
            RefreshList();
            UpdatePieChart();
        }

        private void RefreshList()
        {
            // Existing holders are refreshed in place, so button labels update without rebuilding
            // the list.
            primary.UpdateExistingHolders();
        }

        void UpdateBalance(Shop shop)
        {
            // The balance text comes from Main.Instance.Cash; OnShow calls this with null.
            accBalance.text = "ACC BALANCE: $" + Main.Instance.Cash.ToString();
        }

        void UpdatePieChart()
        {
            // Popularity values go into the pie chart, and the remaining values go to the list
            // below it.
            List<ShopValue> popValues = shop.shopValues.shopValues.FindAll(x => x.valueType.type == Value.Type.Popularity);

            List<ChartData> popChartValues = new List<ChartData>();
            foreach (ShopValue value in popValues)
            {
                ChartData chartValue = new ChartData()
                {
                    color = value.valueType.color,
                    dataName = value.valueType.ValueName,
                    icon = value.valueType.icon,
                    number = value.value
                };
                popChartValues.Add(chartValue);
            }

            pieChart.chartData = popChartValues;
            pieChart.InitData();

            ShowOtherValues(popValues);
        }

        void ShowOtherValues(List<ShopValue> excludeValues)
        {
            // For example, with popularity values A and B, C shown in stats and D not shown, the
            // chart gets A and B and the list gets only C.
            List<ShopValue> otherValues = shop.shopValues.shopValues.Except(excludeValues).Where(x => x.showInStats).ToList();
            valueAdapter.SetItems(otherValues);
        }
    }
}
