/*
 * Named loadout asset holding item and seed lists plus cash and xp amounts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/InventoryLoadout")]
    public class InventoryLoadout : ScriptableObject
    {
        public string loadName;
        public List<InventoryItem> items;
        public List<InventoryItem> seeds;
        public int cash, xp;
    }
}
