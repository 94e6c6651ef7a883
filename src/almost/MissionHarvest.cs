/*
 * Tracks growing and harvesting goals of three kinds chosen by type: Plant counts harvested
 * plants, Yield sums harvested quantity, and Total sums the strain stock currently in the shop's
 * inventory. Each harvest event is turned into an InventoryItem, and if it fits a requirement it
 * is appended to the persisted itemData list and the base mission is asked to re-check.
 * RequirementsMet then rebuilds, for each requirement, the matching subset of either that stored
 * list or the live inventory, and sets that requirement's progress.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenuAttribute(menuName = "Missions/HarvestMission")]
    public class MissionHarvest : MissionItems
    {
        /// <summary>
        /// The type decides how harvests are filtered and counted and which text FormatDescription
        /// produces.
        /// </summary>
        public enum Type { Plant, Yield, Total }

        public Type type;

        /// <summary>
        /// Scratch list for RequirementsMet; it is NonSerialized, so it is not kept with the asset.
        /// </summary>
        [System.NonSerialized] List<InventoryItem> items = new List<InventoryItem>();

        public override void ActivateMission()
        {
            base.ActivateMission();

            EventHandler.RegisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvested);
        }

        public override void OnMissionComplete()
        {
            base.OnMissionComplete();

            EventHandler.UnregisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvested);
        }

        public void OnWeedHarvested(WeedObject weed)
        {
            if (!shopSpecific || manager.shop == weed.shop)
            {
                // Harvests without data, without an item, or without a strain link are ignored.
                if (weed == null || weed.Data == null || weed.Data.Item == null) { return; }
                StrainItem item = weed.Data.Item.weed;
                if (item == null) { return; }

                // The yield is the plant's growYield scaled by its progress and truncated to an
                // int, e.g. growYield 20 at progress 0.5 gives 10.
                var invItem = new InventoryItem { Item = item, quality=weed.Data.quality, quantity = (int)(weed.Data.growYield * weed.Data.Progress)};
                
                // For Plant missions, only plants at progress 0.85 or more count as grown.
                if(type == Type.Plant && weed.Data.Progress < .85f) { return; }

                if(MeetsCondition(invItem))
                {
                    DoRequirementsCheck();
                }
            }
        }

        public virtual bool MeetsCondition(InventoryItem item)
        {
            for(int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                if(IsItemCompatable(req, item))
                {
                    // A matching harvest is stored in itemData, which is written to the save
                    // payload, so Plant and Yield progress survives save and load.
                    itemData.items.Add(item);
                    return true;
                }
            }
            return false;
        }

        public override bool RequirementsMet()
        {
            List<InventoryItem> har;
            // Total ignores recorded harvests and reads current stock: inventory entries that are
            // StrainItems whose weed field is null.
            if(type == Type.Total)
            {
                har = new List<InventoryItem>();
                for (int j = 0; j < manager.shop.shopInventory.inventory.Count; j++)
                {
                    StrainItem str = manager.shop.shopInventory.inventory[j].Item as StrainItem;
                    if (str != null && str.weed == null)
                    {
                        har.Add(manager.shop.shopInventory.inventory[j]);
                    }
                }
            }
            else
            {
                har = itemData.items;
            }

            bool complete = true;

            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                if (req.inventoryItem.Item != null)
                {
                    items.Clear();
                    for (int j = 0; j < har.Count; j++)
                    {
                        if (har[j].Item == req.inventoryItem.Item)
                        {
                            items.Add(har[j]);
                        }
                    }
                }
                else
                {
                    // With no item on the requirement every entry counts; this replaces the items
                    // field with a fresh copy rather than clearing it.
                    items = new List<InventoryItem>(har);
                }

                float count = 0;

                // Plant counts entries, one per harvest; Yield and Total sum quantities, e.g.
                // harvests of 9 and 6 against a target of 20 give 0.75.
                if (type == Type.Plant)
                {
                    count = items.Count;
                }
                else
                {
                    foreach (var item in items)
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
            var text = "<b>" + (req.inventoryItem.Item != null ? req.inventoryItem.Item.ItemName : req.category.CategoryName) + "</b>";

            switch (type)
            {
                case Type.Plant:
                    return "GROW " + req.inventoryItem.Quantity.ToString() + " " + text + " plants";
                case Type.Yield:
                    // Quality appears as a percentage only when it is above zero, so 0.5 becomes
                    // "50% Quality ".
                    return "HARVEST " + req.inventoryItem.Quantity.ToString() + "G of " + (req.inventoryItem.quality > 0 ? (req.inventoryItem.quality * 100).ToString() + "% Quality " : "") + text;
                default:
                    return "STOCK UP " + req.inventoryItem.Quantity.ToString() + "G of " + text;
            }
        }
    }
}
