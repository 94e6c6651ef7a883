/*
 * Connects a search field and each InventorySortButton child to one parent object, the target of
 * their search and sort events.
 */
using UnityEngine;

namespace almost
{
    public class InventorySearchSortUI : MonoBehaviour
    {
        public InventorySearchField searchField;
        InventorySortButton[] sortButtons;
        protected GameObject parentObject;

        public virtual void Setup(GameObject parentGO)
        {
            parentObject = parentGO;
            searchField.Setup(parentObject);
            // Buttons are collected at Setup time, so only children present then are connected.
            sortButtons = GetComponentsInChildren<InventorySortButton>();
            foreach(var s in sortButtons)
            {
                s.Setup(parentObject);
            }
        }
    }
}
