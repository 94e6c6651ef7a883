/*
 * Shows one category as a clickable tab and keeps its highlight in step with the current category.
 * Setup stores the category, sets the icon sprite and applies colours from the shared colour
 * scheme. A click broadcasts "OnChangeCategory" globally, carrying the tab's category. While
 * enabled, the tab listens for the global "OnCategoryChanged" event and marks itself selected or
 * not.
 */
using System;
using System.Linq;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class CategoryTab : MonoBehaviour, IColorSetter
    {
        public Image categoryIcon;
        public Image activeBGR;
        public Image inactiveBGR;

        Action<CategoryTab> onSelected;

        public Category category { get; set; }

        bool isSelected = false;

        private void OnEnable()
        {
            EventHandler.RegisterEvent<Category>("OnCategoryChanged", OnCategoryChanged);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Category>("OnCategoryChanged", OnCategoryChanged);
        }

        void OnCategoryChanged(Category cat)
        {
            // && binds tighter than ||, so the tab is selected when the category is its own. A
            // ParentCategory tab is also selected when one of its subcategories is the new
            // category, so a parent tab stays lit while a child of it is chosen.
            if (cat == category || category as ParentCategory != null && (category as ParentCategory).subCategories.Contains(cat))
                Select(true);
            else
                Select(false);
        }

        public void Setup(Category category)
        {
            this.category = category;
            categoryIcon.sprite = category.icon;
            ApplyColor();
        }

        public void OnClick()
        {
            EventHandler.ExecuteEvent("OnChangeCategory", category);
        }

        public void Select(bool isSelect)
        {
            isSelected = isSelect;
            // Only the inactive background is switched: selecting hides it and deselecting shows
            // it. activeBGR is never toggled here.
            inactiveBGR.gameObject.SetActive(!isSelected);
        }

        public void ApplyColor()
        {
            // ParentCategory tabs take the tab* colours and every other category takes tab2*.
            // Setup calls this after storing the category, so the colours always match the
            // category type.
            if (category as ParentCategory != null)
            {
                categoryIcon.color = Singleton<ColorManager>.Instance.colorScheme.tabIconActive;
                activeBGR.color = Singleton<ColorManager>.Instance.colorScheme.tabBGRActive;
                inactiveBGR.color = Singleton<ColorManager>.Instance.colorScheme.tabBGRInactive;
            }
            else
            {
                categoryIcon.color = Singleton<ColorManager>.Instance.colorScheme.tab2IconActive;
                activeBGR.color = Singleton<ColorManager>.Instance.colorScheme.tab2BGRActive;
                inactiveBGR.color = Singleton<ColorManager>.Instance.colorScheme.tab2BGRInactive;
            }
        }
    }
}
