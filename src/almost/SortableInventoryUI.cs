/*
 * Extends the inventory container pane with parent-category tabs, subcategory tabs, a title and
 * category icons. Setup stores the category list, sets up the base pane, then applies the parent
 * and the subcategory in that order. Each category change updates the title and icons and rebuilds
 * the subcategory tabs when a parent is chosen. It then raises "OnCategoryChanged" and an
 * "OnItemClicked" for the first row, or null, on the parent object, where InventoryApp records the
 * category and selection.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SortableInventoryUI : InventoryContainerUI
    {
        public CategoryTabList catTabs;
        public CategoryTabList subTabs;
        public Text categoryTitle;
        public Image[] catImage;
        public string categoryTitlePrefix;
        /// <summary>
        /// The category union built by InventoryApp.GetCategories, sorted by priority.
        /// </summary>
        protected List<Category> availableCats;
        public bool showAllCats = true;
        int catIndex = -1;
        int subcatIndex = -1;

        public void Setup(GameObject parentGO, InventoryContainer inventory, List<Category> availableCategories, ParentCategory category, Category subCategory)
        {
            parentObject = parentGO;
            parentCat = category;
            subCat = subCategory;
            availableCats = availableCategories;
            Setup(parentGO, inventory);
            // With no parent category, no tabs are built and no category is applied.
            if (category != null)
            {
                SetupCatButtons();
                OnChangeCategory(category);
                // Applied after the parent so the title and icons end on the subcategory; a null
                // subcategory is ignored and the parent stays in place.
                OnChangeCategory(subCategory);
            }
        }

        public void SetupCategories(ParentCategory category, Category subCategory)
        {
            parentCat = category;
            subCat = subCategory;
            SetupCatButtons();
            OnChangeCategory(category);
            OnChangeCategory(subCategory);
        }

        public override void OnChangeCategory(Category category)
        {
            // Null is ignored, which lets callers pass an absent subcategory directly.
            if (category == null) return;
            base.OnChangeCategory(category);
            if (categoryTitle)
            {
                categoryTitle.text = categoryTitlePrefix + category.CategoryName.ToUpper();
            }
            if (catImage != null)
            {
                foreach (var ci in catImage)
                {
                    ci.sprite = category.icon;
                }
            }

            if (category is ParentCategory)
            {
                SetupSubcatButtons();
            }

            EventHandler.ExecuteEvent<Category>(parentObject, "OnCategoryChanged", category);
            // Sends null when the pane is empty, so listeners clear their selection.
            EventHandler.ExecuteEvent<InventoryItemHolder>(parentObject, "OnItemClicked", holders.Count > 0 ? holders[0] as InventoryItemHolder : null);
        }


        /// <summary>
        /// The first entry is the lowest-priority category, given the sort in GetCategories.
        /// </summary>
        public Category FirstAvailableCat
        {
            get
            {
                if (availableCats.Count > 0)
                    return availableCats[0];
                else return null;
            }
        }

        protected virtual void SetupCatButtons()
        {
            // The tabs list the shared availableCats, not only this pane's own categories; the
            // check only requires an inventory whose category lookup returns a list.
            if (inventory != null && inventory.GetParentCategories(sortedInventory) != null)
                catTabs.Setup(parentObject, availableCats);
            else
                catTabs.Setup(parentObject, new List<Category>());
        }

        protected virtual void SetupSubcatButtons()
        {
            if (subTabs == null) return;
            // Subcategory tabs appear only when the current parent is among the available
            // categories; otherwise the tab list is emptied.
            if (parentCat != null && availableCats.Contains(parentCat))
            {
                subTabs.Setup(parentObject, (parentCat as ParentCategory).subCategories);
            }
            else
                subTabs.Setup(parentObject, new List<Category>());
        }
    }


}
