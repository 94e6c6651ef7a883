/*
 * Binds the generic list adapter to InventoryItem, with no extra behaviour.
 */
using Opsive.Shared.Inventory;
using UnityEngine;

namespace almost
{
    public class InventoryItemListAdapter : ListAdapter<InventoryItem>
    {
    }
}
