/*
 * Tracks a decoration goal: each time an object is placed, the object is tested against the
 * requirements, and a match asks the base mission to re-check. Progress itself is recounted from
 * the shop's currently placed objects, not from stored events. ActivateMission subscribes to the
 * placement event and OnMissionComplete unsubscribes, so OnPlace only runs between those two
 * calls. The items list is scratch space for RequirementsMet and is not serialized.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Missions/DecoMission")]
    public class MissionDeco : MissionItems
    {
        [System.NonSerialized] List<BO> items = new List<BO>();

        public override void ActivateMission()
        {
            base.ActivateMission();

            // A mission that is already complete when activated never subscribes, so it ignores
            // later placements.
            if(IsComplete) { return; }

            EventHandler.RegisterEvent <BO>("OnPlacedObject", OnPlace);
        }

        public override void OnMissionComplete()
        {
            base.OnMissionComplete();

            EventHandler.UnregisterEvent<BO>("OnPlacedObject", OnPlace);
        }

        void OnPlace(BO bo)
        {
            // The placed object is wrapped as a single-unit InventoryItem so it can go through the
            // same IsItemCompatable test as the other item missions.
            var item = new InventoryItem { Item = bo.itemData.Item, SimpleQuality = bo.itemData.Quality, quantity = 1 };

            // With shopSpecific off, placements in any shop count; with it on, only placements in
            // the shop of this mission's manager count.
            if (!shopSpecific || manager.shop == bo.shop)
            {
                if (MeetsCondition(item))
                {
                    DoRequirementsCheck();
                }
            }
        }

        /// <summary>
        /// Returns true at the first requirement the item fits and records nothing, because
        /// RequirementsMet recounts from the shop; it overwrites the shared req member as it loops.
        /// </summary>
        public virtual bool MeetsCondition(InventoryItem inventoryItem)
        {
            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                if (IsItemCompatable(req, inventoryItem))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool RequirementsMet()
        {
            // Without a manager there is no shop to count, so the mission reads as not done.
            if (manager == null) { return false; }

            List<BO> bos = manager.shop.GetPlacedObjects();
            bool complete = true;

            for (int i = 0; i < requirements.Count; i++)
            {
                // The list is rebuilt for each requirement; an object that matches both the
                // category and the item test is counted once.
                items.Clear();
                req = requirements[i];

                if (req.category != null)
                {
                    for (int j = 0; j < bos.Count; j++)
                    {
                        var bo = bos[j];

                        if (bo.itemData.Item.category == req.category || bo.itemData.Item.parentCategory == req.category)
                        {
                            items.Add(bo);
                        }
                    }
                }

                if (req.inventoryItem.Item != null)
                {
                    for (int j = 0; j < bos.Count; j++)
                    {
                        var bo = bos[j];

                        if (bo.itemData.Item == req.inventoryItem.Item && !items.Contains(bo))
                        {
                            items.Add(bo);
                        }
                    }
                }

                // Example: a requirement for 5 with 3 matching placed objects gives progress 0.6
                // and keeps complete false; 5 or more gives 1 or above.
                float count = items.Count;
                req.progress = count / req.inventoryItem.Quantity;

                if (req.progress < 1) { complete = false; }
            }
            return complete;
        }

        public override string FormatDescription(MissionRequirement req)
        {
            // Uses the category name when the requirement names no item, and appends an S when the
            // quantity is above 1, e.g. quantity 3 gives "GET 3 <b>NameS</b>".
            var text = "<b>" + (req.inventoryItem.Item != null ? req.inventoryItem.Item.ItemName : req.category.CategoryName) +
                (req.inventoryItem.Quantity > 1 ? "S" : "") + "</b>";

            return "GET " + req.inventoryItem.Quantity.ToString() + " " + text;
        }
    }
}
