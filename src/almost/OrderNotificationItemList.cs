/*
 * Specializes the generic list adapter for an order's inventory items and adds no members.
 */
using UnityEngine;

namespace almost
{
    public class OrderNotificationItemList : ListAdapter<InventoryItem>
    {
    }
}
