/*
 * Adds, to the inherited item details panel, an inspector-set array of arrow GameObjects, and
 * changes no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class InventoryItemDetailsMainUI : InventoryItemDetailsUI
    {
        public GameObject[] arrows;
    }
}
