/*
 * Market item row that reuses InventoryItemHolder unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MarketItemUI : InventoryItemHolder
    {
    }
}
