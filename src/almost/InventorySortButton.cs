/*
 * Handles one sort-key button. Sort flips the direction when toggleAscending is set and sends
 * "OnSortInventory" with its key and direction on the parent object. Each button registered there
 * hears the event and shows its active icon only when the key matches, so a single button looks
 * active. Setup registers the listener and OnDisable removes it.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventorySortButton : MonoBehaviour
    {
        public Sprite iconSprite;
        public InventoryContainerUI.SortBy sortBy;
        public Image icon;
        public Image iconActive;
        public GameObject upArrow;
        public GameObject downArrow;
        /// <summary>
        /// With toggleAscending on, the flip happens before sending, so the first click sends
        /// false, the next true, and so on.
        /// </summary>
        public bool ascending = true;
        public bool toggleAscending = true;

        public GameObject parentObject;

        public void RegisterHandlers()
        {
            EventHandler.RegisterEvent<InventoryContainerUI.SortBy, bool>(parentObject, "OnSortInventory", OnSort);
        }
        public void UnregisterHandlers()
        {
            EventHandler.UnregisterEvent<InventoryContainerUI.SortBy,bool>(parentObject, "OnSortInventory", OnSort);
        }

        public void Setup(GameObject parentGO)
        {
            icon.sprite = iconSprite;
            iconActive.sprite = iconSprite;
            parentObject = parentGO;
            RegisterHandlers();
        }

        private void OnDisable()
        {
            UnregisterHandlers();
        }

        public void Sort()
        {
            if (toggleAscending) ascending = !ascending;
            EventHandler.ExecuteEvent<InventoryContainerUI.SortBy, bool>(parentObject, "OnSortInventory", sortBy, ascending);
        }

        void OnSort(InventoryContainerUI.SortBy sortBy, bool isAscending)
        {
            // Compares the broadcast key with this button's own key to pick which icon is visible.
            icon.gameObject.SetActive(sortBy != this.sortBy);
            iconActive.gameObject.SetActive(sortBy == this.sortBy);
        }
    }
}
