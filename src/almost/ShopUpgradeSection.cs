using Opsive.UltimateCharacterController.Inventory;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Shows one slot per upgrade category. Setup stores the stats app and binds the categories,
    /// and slot clicks open the shared details panel for a category.
    /// </summary>
    public class ShopUpgradeSection : ListAdapter<Category>
    {
        /// <summary>
        /// Slot holders read this through their adapter to reach the shop, so Setup must run before
        /// they refresh.
        /// </summary>
        public StatsApp app { get; set; }
        public UpgradeItemDetailsUI upgradeDetails;
        public List<Category> upgradeCategories;

        public void Setup(StatsApp app)
        {
            this.app = app;
            SetItems(upgradeCategories);
        }

        public void ShowUpgradeDetails(Category category)
        {
            upgradeDetails.Show(app, category);
        }
    }
}
