/*
 * Drives the shop statistics screen. OnShow takes the current shop from the character's
 * ShopTracker, shows its name and fills the customer, stat and expense sections. It then hands
 * itself to every upgrade section so slots can query the shop. A name edited in the input field is
 * written back to the shop when the object is disabled.
 */
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.Shared.StateSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class StatsApp : AppLogic
    {
        public InputField shopName;
        public CustomersSection customers;
        public ShopStatsSection shopStats;
        public StatListSection expenses;
        public ShopUpgradeSection[] upgradeSections;

        /// <summary>
        /// Set in OnShow; upgrade sections and the details panel read the shop through it.
        /// </summary>
        public Shop shop { get; set; }

        /// <summary>
        /// Fills the sections from their serialized data only, without a shop, for previewing the
        /// layout.
        /// </summary>
        public void GeneratePreviewLayout()
        {
            customers.Setup(customers.customerData);
            shopStats.Setup(shopStats.stats);
            expenses.Setup(expenses.data);
        }

        public override void OnShow(App app, object parameters)
        {
            base.OnShow(app, parameters);

            // The character must have a ShopTracker whose current shop is set.
            shop = os.m_Character.GetComponent<ShopTracker>().currentShop;
            shopName.text = shop.ShopName;

            customers.Setup(customers.customerData);
            shopStats.Setup(shopStats.stats);
            expenses.Setup(expenses.data);

            // Upgrade slots are rebuilt each time the screen shows, and again after an upgrade is
            // used.
            RefreshUpgradeSections();
        }

        public void RefreshUpgradeSections()
        {
            foreach (var section in upgradeSections)
            {
                section.Setup(this);
            }
        }

        private void OnDisable()
        {
            // The name is written back only if a shop was loaded and the text differs.
            if (shop != null && shopName.text != shop.ShopName)
                shop.ShopName = shopName.text;
        }
    }
}
