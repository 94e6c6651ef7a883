/*
 * Holds a shop's saved name, customer list and per-item price overrides. It also keeps popularity,
 * promotion and service figures that are not saved here, and adds the shop's ShopValues to them
 * when they are read. LoadData must run first: it stores the owning Shop that saving and the
 * getters read, and it restores each saved field using its current value as the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace almost {
    public class ShopData : MonoBehaviour {
        private Shop shop { get; set; }

        public string shopName = "Weed Shop";
        public List<string> customers = new List<string>();
        public Dictionary<NPCGroup.GroupType, int> popularity = new Dictionary<NPCGroup.GroupType, int>();
        public int promoPower = 0;
        public int serviceQuality = 0;
        public bool isOpen = false;
        public Dictionary<string, int> prices = new Dictionary<string, int>();

        public void LoadData(Shop shop) {
            this.shop = shop;

            shopName = ASS.Load(shop.ID, "shopName", shopName);
            customers = ASS.Load<List<string>>(shop.ID, "customers", customers);
            prices = ASS.Load<Dictionary<string, int>>(shop.ID, "prices", prices);
        }

        public void OnSave() {
            ASS.Save(shop.ID, "shopName", shopName);
            ASS.Save<List<string>>(shop.ID, "customers", customers);
            ASS.Save<Dictionary<string, int>>(shop.ID, "prices", prices);
        }

        #region Getters
        public int GetPopularity(NPCGroup.GroupType customerGroup) {
            int pop = 0;
            // TryGetValue leaves pop at 0 for a group with no entry. For example, an entry of 3
            // plus a Popularity shop value of 2 for that group's id gives 5.
            popularity.TryGetValue(customerGroup, out pop);
            pop += shop.shopValues.GetValue(Value.Type.Popularity, (int)customerGroup);

            return pop;
        }

        public int GetPromo() {
            return promoPower + shop.shopValues.GetValue(Value.Type.Promo);
        }

        /// <summary>
        /// Stores an override keyed by item ID, adding or replacing it. GetPrice falls back to the
        /// item's SalePrice for items without one.
        /// </summary>
        public void SetPrice(ShopItem item, int price) {
            if (!prices.ContainsKey(item.ID)) {
                prices.Add(item.ID, price);
            }
            else {
                prices[item.ID] = price;
            }
        }
        public int GetPrice(ShopItem item) {
            if (!prices.ContainsKey(item.ID)) {
                return item.SalePrice;
            }
            else {
                return prices[item.ID];
            }
        }
        #endregion
    }
}
