/*
 * Holds customer decision rules in one shared singleton: whether an NPC heads to or enters a shop,
 * which deal it wants, what price it accepts, and whether it takes merch or steals. Most checks
 * combine Loyalty, Respect and Stoned with the NPC's NPCGroupCustomers settings, shop values and
 * random rolls, so repeated calls can answer differently. Prices scale by the quality tier found
 * in qualityRange, whose price adds a percentage to 100. Both product searches fill one reusable
 * list, so a returned list is valid only until the next search.
 */
using UnityEngine;
using System.Collections.Generic;
using Opsive.Shared.Game;

namespace almost {
    public class SimpleBrain : Singleton<SimpleBrain> {
        /// <summary>
        /// Base amount that Respect scales into WantedQuantity.
        /// </summary>
        public int minQuantity = 5;
        /// <summary>
        /// Time gap, in TM time units, that decides when a past buyer comes back.
        /// </summary>
        public int minTime = 60;
        /// <summary>
        /// Quality tiers scanned in list order by GetQualityLevel.
        /// </summary>
        public List<ItemQuality> qualityRange = new List<ItemQuality>();

        public bool IsFinishedShopping(NPCCustomer npc) {
            return npc.isFinished;
        }

        public Shop FindClosestShop(NPC npc) {
            return MI.Instance.GetClosestShop(npc.transform.position);
        }
        /// <summary>
        /// True only when Loyalty exceeds 1 and Respect exceeds 2.
        /// </summary>
        public bool IsACustomer(NPCCustomer npc) {         
            if(npc.Data.GetStat(Stat.Type.Loyalty).value > 1 && npc.Data.GetStat(Stat.Type.Respect).value > 2) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Quality 0 always refuses. Otherwise the sample is liked when its THC scaled by the tier
        /// percentage reaches the group's thcLevel, or on a 20% roll; e.g. THC 20 at a 150% tier
        /// gives 30, passing thcLevel 25.
        /// </summary>
        public bool IsLikedFreeSample(NPCCustomer npc, InventoryItem p) {
            int minLevel = (npc.npcData.group as NPCGroupCustomers).thcLevel;
            if (p.SimpleQuality == 0) {
                return false;
            }
            if ((p.Item as JointItem).THC * GetPriceIncrease(p.quality) * 0.01f >= minLevel || Random.Range(0f, 1f) < 0.2f) {
                return true;
            }
            return false;
        }
        public bool IsWantToBuy(NPCCustomer npc) {
            float time = TM.Instance.Time;
            PurchaseData purchase = npc.Data.LastPurchase();
            // Buys either when holding a sample and a coin flip passes, or when a past buyer with
            // Loyalty above 4 last bought more than 1.5 × minTime ago (90 with the default 60).
            if (npc.LastSample != null && Random.Range(0f, 1f) > 0.5f || (purchase != null && npc.Data.GetStat(Stat.Type.Loyalty).value > 4 && (time - purchase.purchaseTime) > minTime * 1.5f)) {
                return true;
            }
            return false;
        }

        public int WantedQuantity(NPCCustomer npc) {
            // Group Quantity grows 2% per Stoned point plus minQuantity × Respect %, rounded up;
            // e.g. Quantity 10, Stoned 20, Respect 50, minQuantity 5 gives 10 + 4 + 2.5 = 16.5, so
            // 17.
            return Mathf.CeilToInt((npc.npcData.group as NPCGroupCustomers).Quantity +((npc.npcData.group as NPCGroupCustomers).Quantity) * npc.Data.GetStat(Stat.Type.Stoned).value * 0.02f + minQuantity * npc.Data.GetStat(Stat.Type.Respect).value * 0.01f);
        }

        /// <summary>
        /// An NPC already flagged to go always goes; otherwise it must be interested, then goes
        /// when the wait described here has passed, or it holds a sample, or on a 30% roll. The
        /// wait applies to past buyers with positive Respect and must exceed minTime plus minTime/2
        /// per minShopLevel. With minTime 60 and minShopLevel 2, that wait is over 120.
        /// </summary>
        public bool IsGoToShop(Shop shop, NPCCustomer npc) {           
            if (npc.IsGoToShop) {
                return true;
            }
            if (IsInterestedInShop(shop, npc) == false) return false;
            PurchaseData purchase = npc.Data.LastPurchase();
            ShopInfo info = npc.Data.Shop(shop.ID);
            int respect = npc.Data.GetStat(Stat.Type.Respect).value;
            int loyalty = npc.Data.GetStat(Stat.Type.Loyalty).value;
            float time = TM.Instance.Time;
            if (purchase != null && respect > 0 && (time - purchase.purchaseTime) > minTime + (minTime * 0.5f) * (npc.npcData.group as NPCGroupCustomers).minShopLevel) {
                return true;
            }
            if ((npc.LastSample != null && npc.npcData.group is NPCGroupCustomers) || Random.Range(0f, 1f) < 0.3f) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Simple mode accepts a forced entry, popularity above a roll of 10–29, or an item level
        /// of at least minShopLevel. The other mode accepts item level minus one meeting
        /// minShopLevel with popularity above 5–29, or item level meeting minShopLevel.
        /// </summary>
        public bool IsInterestedInShop(Shop shop, NPCCustomer npc) {
            if(Main.Simple) {
                if(npc.ForceEnterShop || shop.shopData.GetPopularity(npc.npcData.group.groupType) > Random.Range(10, 30) || shop.shopValues.GetValue(Value.Type.ItemLevel, 1) >= (npc.npcData.group as NPCGroupCustomers).minShopLevel) {
                    return true;
                }
            } else {
                if((shop.shopValues.GetValue(Value.Type.ItemLevel, 1) - 1) >= (npc.npcData.group as NPCGroupCustomers).minShopLevel && shop.shopData.GetPopularity(npc.npcData.group.groupType) > Random.Range(5, 30) || shop.shopValues.GetValue(Value.Type.ItemLevel, 1) >= (npc.npcData.group as NPCGroupCustomers).minShopLevel) {
                    return true;
                }
            }
           
            return false;
        }
        public bool IsEnterShop(Shop shop, NPCCustomer npc) {
            // A full or closed shop, or a finished NPC, blocks entry even when entry is forced.
            if (shop.CustomerCount >= shop.shopValues.GetValue(Value.Type.Capacity, 1) || npc.isFinished || !shop.IsOpen) return false;
            if (npc.ForceEnterShop) return true;
            // Popularity adds the value for the NPC's group type to the value stored under key -1.
            int popularity = shop.shopValues.GetValue(Value.Type.Popularity, (int)npc.npcData.group.groupType) + shop.shopValues.GetValue(Value.Type.Popularity, -1);
            // Only NPCs with no deal result yet may enter, either as customers heading to this
            // shop or as interested sample likers, and both need popularity of at least minPop.
            if (npc.dealResult == NPCCustomer.DealResult.None) {
                if ((IsACustomer(npc) && IsGoToShop(shop, npc) && popularity >= (npc.npcData.group as NPCGroupCustomers).minPop) || (npc.LikedSample && popularity >= (npc.npcData.group as NPCGroupCustomers).minPop && IsInterestedInShop(shop, npc))) {
                    return true;
                }
            }
            return false;
        }

        public bool IsInShop(NPC npc) {
            return npc.shop != null && npc.shop.notAshop == false;
        }

        /// <summary>
        /// Shared buffer for both product searches; each call clears it.
        /// </summary>
        List<InventoryItem> products = new List<InventoryItem>();
        /// <summary>
        /// Keeps in-stock shop strain items with no weed set and THC at least the group's thcLevel.
        /// </summary>
        private List<InventoryItem> GetShopProducs(Shop shop, NPCCustomer npc) {
            products.Clear();
            for (int i =0; i < shop.shopInventory.Inventory.Count; i++) {
                InventoryItem ii = shop.shopInventory.Inventory[i];
                if (ii.Item != null && ii.Item is StrainItem && (ii.Item as StrainItem).weed == null && (ii.Item as StrainItem).GetRealValue(Value.Type.THC) >= (npc.npcData.group as NPCGroupCustomers).thcLevel && ii.quantity > 0) {
                    products.Add(ii);
                }              
            }
            return products;
        }
        /// <summary>
        /// Falls back to every unlocked database strain with no weed set that meets the THC level,
        /// each wrapped as new InventoryItem(item, 100, 100).
        /// </summary>
        private List<InventoryItem> GetAllProducs(NPCCustomer npc) {
            products.Clear();
            List<BI> all = DB.Instance.dataBase.GetAllItems();
            for ( int i = 0; i < all.Count; i++) {
                BI item= all[i];
                if (item is StrainItem && (item as StrainItem).weed == null && (item as StrainItem).GetRealValue(Value.Type.THC) >= (npc.npcData.group as NPCGroupCustomers).thcLevel && item.UnlockLevel <= Main.Instance.Level) {
                    products.Add(new InventoryItem(item, 100, 100));
                }
            }
            return products;
        }
        /// <summary>
        /// Products come from three sources in turn: the NPC's preferred strains, then matching
        /// stock in its shop (shops[1] when it has none), then all eligible database strains. A
        /// random pick is priced at the shop price inside a shop or the street price outside.
        /// Returns null when every source is empty.
        /// </summary>
        public Deal GetWantedDeal(NPCCustomer npc) {
            int quantity= WantedQuantity(npc);
            Shop shop = npc.shop;
            if(shop == null) {
                shop = MI.Instance.shops[1];
            }
            List<InventoryItem> shopProducts = npc.preferredStrains;
            if(shopProducts.Count == 0) {
                shopProducts = GetShopProducs(shop, npc);
            }
            if (shopProducts.Count == 0) {
                shopProducts = GetAllProducs(npc);
            }
            Deal deal = null;
            if (shopProducts != null && shopProducts.Count > 0) {
                deal = new Deal(shopProducts[Random.Range(0, shopProducts.Count)], quantity);
            }
            
            if (deal != null) {
                if (npc.InShop) {
                    deal.optimalPrice = GetShopPrice(npc, deal);
                } else {
                    deal.optimalPrice = GetStreetPrice(npc, deal.item);
                }
                deal.isActive = true;
            }
            return deal;
        }

        /// <summary>
        /// Quantity is the caller's base raised 1% per Stoned point and rounded, e.g. base 10 with
        /// Stoned 30 gives 13; products come from shops[1] or the database, and the shop price
        /// always applies.
        /// </summary>
        public Deal GetTwitchDeal(NPCCustomer npc, int baseQuantity) {
            int quantity = Mathf.RoundToInt(baseQuantity + ((baseQuantity) * npc.Data.GetStat(Stat.Type.Stoned).value * 0.01f));
            Shop shop = MI.Instance.shops[1];
            List<InventoryItem> shopProducts = GetShopProducs(shop, npc);
            if(shopProducts.Count == 0) {
                shopProducts = GetAllProducs(npc);
            }
            Deal deal = null;
            if(shopProducts != null && shopProducts.Count > 0) {
                deal = new Deal(shopProducts[Random.Range(0, shopProducts.Count)], quantity);
            }

            if(deal != null) {     
                 deal.optimalPrice = GetShopPrice(npc, deal);                
                deal.isActive = true;
            }
            return deal;
        }

        public bool IsGotProduct(NPCCustomer npc) {
            // A null NPC or deal item gives false; otherwise the player needs at least the deal
            // quantity of that item.
            if (npc == null || npc.deal.item.Item == null) return false;
            return Main.Instance.Inventory.Quantity(npc.deal.item.Item) >= npc.deal.item.Quantity;
        }

        public int GetStreetPrice(NPCCustomer npc, InventoryItem ii) {
            // Sale price scaled by the tier percentage is capped at the sale price, then raised
            // 0.1% per Stoned and 0.05% per Loyalty point, capped at twice the sale price; e.g.
            // sale 100, tier +20 caps to 100, then Stoned 50 and Loyalty 100 give 110.
            int sellPrice = (ii.item as ShopItem).SalePrice;
            float quilPr = Mathf.Clamp(GetPriceIncrease(ii.quality) * 0.01f * sellPrice, 0, sellPrice);
            return Mathf.RoundToInt(Mathf.Clamp(quilPr + quilPr * npc.Data.GetStat(Stat.Type.Stoned).value * 0.001f + quilPr * npc.Data.GetStat(Stat.Type.Loyalty).value * 0.0005f, 0, sellPrice * 2));
        }
        public int GetShopPrice(NPCCustomer npc, Deal deal) {
            int salePrice = (deal.item.Item as ShopItem).SalePrice;
            // If the deal item was swapped after pricing for one with a higher sale price, the
            // original item's sale price is used; the deal item's quality tier still scales the
            // result.
            if(deal.item != deal.originalItem && deal.optimalPrice > 0 && (deal.item.Item as ShopItem).SalePrice > (deal.originalItem.Item as ShopItem).SalePrice) {
                salePrice = (deal.originalItem.Item as ShopItem).SalePrice;
            }
            return Mathf.RoundToInt(salePrice * GetPriceIncrease(deal.item.quality) * 0.01f);
        }

        public Vector2 GetPriceRange(NPCCustomer npc, Deal deal) {
            // The lower bound is the price the NPC finds fair; the upper bound is twice the
            // optimal price scaled again by quality.
            int shopPrice = deal.optimalPrice;
            int salePrice = (deal.item.Item as ShopItem).SalePrice;            
            shopPrice = Mathf.RoundToInt(GetPriceIncrease(deal.item.quality) * 0.01f * shopPrice);
            return new Vector2(GetOptimalPrice(npc, deal), shopPrice *2);
        }
        public int GetOptimalPrice(NPCCustomer npc, Deal deal) {
            // Starts at 100% and loses 5 points per quality-adjusted THC unit below thcLevel. It
            // then scales by maxPrice/optimalPrice when the price exceeds weedCash raised 0.5% per
            // Stoned point. E.g. THC short by 4 gives 80%, and an optimal price of 200 against
            // maxPrice 150 cuts that to 60%, so 120 is returned.
            float probability = 100f;
            InventoryItem ii = deal.item;
            int itemThc = Mathf.RoundToInt((ii.Item as ShopItem).GetRealValue(Value.Type.THC) * GetPriceIncrease(ii.quality) * 0.01f);
            int minTHC = (npc.npcData.group as NPCGroupCustomers).thcLevel;
            if (minTHC > itemThc) {
                probability += ((itemThc - minTHC) * 5);
            }
            float maxPrice = (npc.npcData.group as NPCGroupCustomers).weedCash * (1 + npc.Data.GetStat(Stat.Type.Stoned).value * 0.005f);
            if (deal.optimalPrice > maxPrice) {
                probability *= (maxPrice / deal.optimalPrice);
            }
            return Mathf.RoundToInt(deal.optimalPrice * probability * 0.01f);
        }
        public int GetProbability(NPCCustomer npc, Deal deal) {
            // Acceptance chance in percent, fair price over asked price; e.g. fair 120 against 150
            // asked gives 80.
            return Mathf.RoundToInt(GetOptimalPrice(npc, deal) / (float)deal.price * 100f);
        }
        public bool DecideOnProduct(NPCCustomer npc) {
            // A new deal is built only when none is active, and it is assigned to both wantedDeal
            // and deal, so they start as the same object.
            if (npc.wantedDeal == null || npc.wantedDeal.isActive == false) {
                npc.wantedDeal = npc.deal = GetWantedDeal(npc);               
            }
            if (npc.deal == null) { 
                return false;
            }
            return (npc.wantedDeal != null && npc.wantedDeal.isActive);
        }
        public bool IsPurchase(NPCCustomer npc) {
            // Always draws a fresh deal, priced at the shop's listed price times quantity, and
            // records the purchase against the NPC's shop ID at the current time.
            Deal deal = GetWantedDeal(npc);
            if (deal != null) {
                Shop shop = npc.shop;
                deal.price = shop.shopData.GetPrice(deal.item.Item as ShopItem) * deal.item.Quantity;
                npc.purchaseData = new PurchaseData() { shopID = shop.ID, deal = deal, purchaseTime = TM.Instance.Time };
                return true;
            }
            return false;
        }
        public bool IsDeal(NPCCustomer npc, Deal deal) {           
            if (deal != null) {
                // Rolls 0–99 against GetProbability, so a probability above 99 always succeeds;
                // success records a purchase with shop ID "Player".
                int probability = GetProbability(npc, deal);
                int random = Random.Range(0, 100);
                Debug.Log("P: " + probability + " R: " + random);
                if (probability > random) {
                    npc.purchaseData = new PurchaseData() { shopID = "Player", deal = deal, purchaseTime = TM.Instance.Time};
                    return true;
                }
            }
            return false;
        }
        List<MerchObject> merches = new List<MerchObject>();
        public MerchObject ChooseMerch(NPCCustomer npc, DisplayObject display) {
            // Only unclaimed merch counts. An NPC with preferences gets the first match in
            // preference order or nothing. Otherwise a 0–99 roll under the display item's
            // BoostSales picks random unclaimed merch. With a null NPC the pick is drawn from all
            // available merch, although the roll still needs one unclaimed piece.
            merches.Clear();
            for (int i = 0; i < display.AvailableMerch.Count; i++) {
                MerchObject mo = display.AvailableMerch[i];
                if (!mo.IsClaimed) {
                    merches.Add(mo);
                }
            }
            if (npc != null && npc.preferredMerch.Count > 0) {
                return GetPreferredMerch(npc, merches);
            } else {
                if (merches.Count > 0 && Random.Range(0, 100) < display.Data.GetItem<ShopItem>().GetRealValue(Value.Type.BoostSales)) {
                    if (npc != null) {
                        return merches[Random.Range(0, merches.Count)];
                    } else {
                        return display.AvailableMerch[Random.Range(0, display.AvailableMerch.Count)];
                    }
                }
            }
            return null;            
        }
       
        MerchObject GetPreferredMerch(NPCCustomer npc, List<MerchObject> merches) {
            for (int i = 0; i < npc.preferredMerch.Count; i++) {
                for (int j = 0; j < merches.Count; j++) {
                    if (npc.preferredMerch[i].Item == merches[j].itemData.Item) {
                        return merches[j];
                    }
                }
            }
            return null;
        }
        public bool IsGetMerch(NPCCustomer npc) {
            // Thresholds scale with minShopLevel: at level 1, Loyalty must exceed 20 and Respect
            // 10. The deal must be finished and either have succeeded or pass a 10% roll; merch is
            // then given on purchase streaks that are multiples of minShopLevel + 3, e.g. every
            // 4th at level 1.
            int minLoyalty = ((npc.npcData.group as NPCGroupCustomers).minShopLevel + 1) * 10;
            int minRespect = ((npc.npcData.group as NPCGroupCustomers).minShopLevel + 1) * 5;
            if (npc.deal != null && npc.deal.isActive == false && (npc.purchaseData != null && npc.purchaseData.failed == false || Random.Range(0f, 1f) < 0.1f)) {
                if (npc.Data.GetStat(Stat.Type.Loyalty).value > minLoyalty && npc.Data.GetStat(Stat.Type.Respect).value > minRespect) {
                    return (npc.PurchaseStreak > 0 && npc.PurchaseStreak % ((npc.npcData.group as NPCGroupCustomers).minShopLevel + 3) == 0);
                }
            }
            return false;
        }
        public bool IsSteal(NPCCustomer npc) {
            // After a failed purchase, steals on a 60% roll.
            if(npc.purchaseData != null && npc.purchaseData.failed && Random.Range(0f, 1f) > 0.4f) {
                return true;
            }
            return false;
        }
        public bool IsStealMecrh(NPCCustomer npc, GameObject merch) {
            return false;
        }
        public int CalculateXP(NPCCustomer npc, int xp) {
            // Respect is divided by 20 as an integer before multiplying, then clamped to 1–5; e.g.
            // Respect 45 and xp 2 give 4, while Respect below 20 gives 1.
            return Mathf.Clamp(npc.Data.GetStat(Stat.Type.Respect).value / 20 * xp, 1, 5);
        }
        public void IncreasePromo(InventoryItem promoItem, NPCCustomer npc) {
            // Adds one promo power to the shop closest to the NPC; the promo item is not read.
            FindClosestShop(npc).shopData.promoPower++;
        }

        public ItemQuality GetQualityLevel(float quality) {
            // Returns the first tier whose maxQuality is at least the given quality, or the first
            // tier when the quality exceeds all of them.
            for(int i = 0; i < qualityRange.Count; i++) {
                if(quality <= qualityRange[i].maxQuality) {
                    return qualityRange[i];
                }
            }
            return qualityRange[0];
        }

        public float GetPriceIncrease(float quality) {
            // Percentage multiplier that callers scale by 0.01, e.g. a tier price of 25 gives 125.
            return 100 + GetQualityLevel(quality).price;
        }
    }
    /// <summary>
    /// One quality tier: its upper quality bound, the percentage added to the base price, and a
    /// color.
    /// </summary>
    [System.Serializable]
    public class ItemQuality {
        public float maxQuality;
        public int price;
        public Color color;
    }
}
