/*
 * Plain records for one purchase, tied to a Deal and a shop id, and for per-shop purchase state.
 */
using System;
using UnityEngine;

namespace almost
{
    [Serializable]
    public class PurchaseData
    {
        public Deal deal;
        public InventoryItem Product => deal.item;  
        public string shopID;   
        public bool isMerch; 
        public bool failed;
        public bool stolen; 
        /// <summary>
        /// Starts at negative infinity until a time is set, so any elapsed-time check treats it as
        /// long past.
        /// </summary>
        public float purchaseTime = float.NegativeInfinity;
    }

    public class ShopInfo
    {
        public string shopID;
        public float lastPurchaseTime;
        public int purchaseStreak;
        public int promo;   
    }
} 
