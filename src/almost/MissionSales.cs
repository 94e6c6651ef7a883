/*
 * Tracks sales goals: each OnSold event from a matching shop is tested against the requirements,
 * and a match records the sold product in the persisted itemData list. For Cash missions the sale
 * price is stored as the quantity; for the other types the product quantity is stored.
 * RequirementsMet rebuilds, for each requirement, the stored entries for the required item, or all
 * of them when none is named. It then counts entries for Sales and sums quantities for Cash, Merch
 * and Weed. Progress is that figure over the requirement's inventory quantity.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "Missions/SalesMission")]
    public class MissionSales : MissionItems
    {
        /// <summary>
        /// Type picks the counting rule in RequirementsMet and the wording in FormatDescription.
        /// </summary>
        public enum Type { Sales, Cash, Merch, Weed }

        public Type type;

        /// <summary>
        /// When set, a sale only counts if its price per unit reaches the requirement's itemValue.
        /// </summary>
        public bool minimumPrice;

        [System.NonSerialized] List<InventoryItem> items = new List<InventoryItem>();

        public override void ActivateMission()
        {
            base.ActivateMission();

            EventHandler.RegisterEvent<PurchaseData, NPCCustomer>("OnSold", OnSold);
        }

        public override void OnMissionComplete()
        {
            base.OnMissionComplete();

            EventHandler.UnregisterEvent<PurchaseData, NPCCustomer>("OnSold", OnSold);
        }

        void OnSold(PurchaseData purchase, NPCCustomer customer)
        {
            // With shopSpecific on, only sales to customers of this mission's shop count.
            if (!shopSpecific || manager.shop == customer.shop)
            {
                if (MeetsCondition(purchase, customer))
                {
                    DoRequirementsCheck();
                }
            }
        }

        public virtual bool MeetsCondition(PurchaseData purchase, NPCCustomer customer)
        {
            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                // A requirement without a group accepts any customer and any product, because the
                // item test is only applied together with the group check.
                if (req.npcGroup == null || (customer.npcData.group == req.npcGroup && IsItemCompatable(req, purchase.Product)))
                {
                    // The price per unit is the deal price over the deal item's quantity, e.g. 100
                    // for 4 units gives 25, which passes a minimum of 20 and fails a minimum of
                    // 30.
                    if (!minimumPrice || req.itemValue.value <= purchase.deal.price / purchase.deal.item.quantity)
                    {
                        if (type == Type.Cash)
                        {
                            // Cash stores the deal price as the quantity, so summing quantities
                            // later totals the money made.
                            itemData.items.Add(new InventoryItem { Item = purchase.Product.Item, quantity = purchase.deal.price });
                            return true;
                        }
                        else
                        {
                            // The other types store the product quantity, e.g. grams for Weed.
                            itemData.items.Add(new InventoryItem { Item = purchase.Product.Item, quantity = purchase.Product.Quantity });
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public override bool RequirementsMet()
        {
            var items = itemData.items;

            bool complete = true;

            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];
                this.items.Clear();

                if (req.inventoryItem.Item != null)
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        if (items[j].Item == req.inventoryItem.Item)
                        {
                            this.items.Add(items[j]);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        // With no item named, every stored sale counts toward this requirement.
                        this.items.Add(items[j]);
                    }
                }

                float count = 0;

                if (type == Type.Sales)
                {
                    // Sales counts deals, one per entry, e.g. 3 deals against 10 give 0.3; the
                    // other types sum quantities, so sales of $40 and $60 against 200 give 0.5.
                    count = this.items.Count;
                }
                else
                {
                    foreach (var item in this.items)
                    {
                        count += item.Quantity;
                    }
                }

                req.progress = count / req.inventoryItem.Quantity;

                if (req.progress < 1) { complete = false; }
            }
            return complete;
        }

        public override string FormatDescription(MissionRequirement req)
        {
            switch (type)
            {
                case Type.Cash:
                    // The Cash and Sales texts show itemValue.value as the figure, while Weed and
                    // Merch show the inventory quantity.
                    return "Make $" + req.itemValue.value.ToString();
                case Type.Sales:
                    if (shopSpecific)
                    {
                        return "Make " + req.itemValue.value.ToString()  + " in-shop sales" +(req.npcGroup ? " to " + req.npcGroup.groupType.ToString()+"s" : "");
                    }
                    return "Make " + req.itemValue.value.ToString() +" deals"+ (req.npcGroup ? " with "+req.npcGroup.groupType.ToString()+"s" : "");
                case Type.Weed:
                    // Uses the category name when no item is set; the price clause appears only
                    // when minimumPrice is on.
                    var text = "<b>" + (req.inventoryItem.Item != null ? req.inventoryItem.Item.ItemName : req.category.CategoryName) + "</b>";
                    if (minimumPrice)
                    {
                        return "Sell " + req.inventoryItem.quantity.ToString() + "g of " + text + " for at least $" + req.itemValue.value.ToString() + " a gram";
                    }
                    return "Sell " + req.inventoryItem.quantity.ToString() + "g of " + text;
                case Type.Merch:
                    var text2 = "<b>" + (req.inventoryItem.Item != null ? req.inventoryItem.Item.ItemName : req.category.CategoryName) + "s</b>";
                    if (minimumPrice)
                    {
                        return "Sell " + req.inventoryItem.quantity.ToString() + " " + text2 + " for at least $" + req.itemValue.value.ToString() + " a piece";
                    }
                    return "Sell " + req.inventoryItem.quantity.ToString() + " " + text2;
                default:
                    return "do something";
            }
        }
    }
}
