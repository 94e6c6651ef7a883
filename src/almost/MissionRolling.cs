/*
 * Tracks rolling and packing goals: joint-rolled and joint-packed events are wrapped as
 * single-unit InventoryItems and tested against the requirements by a type-aware IsItemCompatable.
 * Each match appends a one-unit copy to the persisted itemData list and asks the base mission to
 * re-check. RequirementsMet then rebuilds, for each requirement, the subset of stored items that
 * fits it under the same type rules, and sets progress to that count over the target quantity.
 * Type picks the matching rule, and Action only picks the verb in FormatDescription.
 */
using Opsive.Shared.Events;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName="Missions/RollingMission")]
    public class MissionRolling : MissionItems
    {
        /// <summary>
        /// Type decides how a joint is matched: by joint base, by strain, or by exact item; Generic
        /// and Pack match non-joint items by exact item.
        /// </summary>
        public enum Type { Generic, JointType, WeedType, SpecificJoint, Pack }
        public enum Action { Roll, Pack }

        public Type type;
        public Action action;

        /// <summary>
        /// Scratch list for RequirementsMet, separate from the local variable there that points at
        /// itemData.items.
        /// </summary>
        [System.NonSerialized] List<InventoryItem> items= new List<InventoryItem>();

        public override void ActivateMission()
        {
            base.ActivateMission();

            EventHandler.RegisterEvent<JointObject>("OnJointRolled", OnRolled);
            EventHandler.RegisterEvent<JointPack>("OnJointPacked", OnPacked);
        }

        public override void OnMissionComplete()
        {
            base.OnMissionComplete();

            EventHandler.UnregisterEvent<JointObject>("OnJointRolled", OnRolled);
            EventHandler.UnregisterEvent<JointPack>("OnJointPacked", OnPacked);
        }

        void OnRolled(JointObject joint)
        {
            // The as cast leaves Item null when the rolled item is not a JointItem.
            var item = new InventoryItem { Item = joint.Data.Item as JointItem, SimpleQuality= joint.Data.Quality, quantity = 1 };
            if (MeetsCondition(item))
            {
                DoRequirementsCheck();
            }
        }

        void OnPacked(JointPack joint)
        {
            var item = new InventoryItem { Item = joint.Data.Item, SimpleQuality = joint.Data.Quality, quantity = 1 };
            if (MeetsCondition(item))
            {
                DoRequirementsCheck();
            }
        }

        public virtual bool MeetsCondition(InventoryItem inventoryItem)
        {
            // Once the mission is complete, further events are not recorded.
            if(IsComplete) { return false; }
            for (int i = 0; i < requirements.Count; i++)
            {
                req = requirements[i];

                if (IsItemCompatable(req, inventoryItem))
                {
                    // Only the item and a quantity of 1 are stored and quality is dropped, so each
                    // stored entry counts as one roll or pack.
                    itemData.items.Add(new InventoryItem { Item = inventoryItem.Item, quantity = 1 });
                    return true;
                }
            }
            return false;
        }

        public override bool IsItemCompatable(MissionRequirement req, InventoryItem inventoryItem)
        {
            // A requirement without an item is a category requirement.
            if (req.inventoryItem.Item == null)
            {
                //it's a category
                if (req.category == inventoryItem.Item.category || req.category == inventoryItem.Item.parentCategory)
                {
                    // The item must be in the category or its parent category and have strictly
                    // higher quality than the requirement; equal quality fails.
                    if (req.inventoryItem.quality < inventoryItem.quality)
                    {
                        return true;
                    }
                }
            }

            if (req.inventoryItem.Item != null && inventoryItem.Item != null)
            {
                JointItem jointItem = inventoryItem.Item as JointItem;

                // Joint items go through the type switch; with Generic or Pack no case applies, so
                // control leaves the switch and the method returns false.
                if (jointItem)
                {
                    switch (type)
                    {
                        case Type.JointType:
                            var jj = req.inventoryItem.Item as JointItem;
                            if (!jj) { return false; }
                            // JointType: a JointItem requirement matches any joint with the same
                            // base.
                            return jointItem.jointBase == jj.jointBase;
                        case Type.WeedType:
                            var ss = req.inventoryItem.Item as StrainItem;
                            if (!ss) { return false; }
                            // WeedType: the requirement is a StrainItem, and a joint matches if it
                            // was rolled from that strain.
                            return jointItem.strain == ss;
                        case Type.SpecificJoint:
                            return inventoryItem.Item == req.inventoryItem.Item;
                    }
                }
                else
                {
                    // Non-joint items such as packs must be the exact required item, whatever the
                    // type.
                    return inventoryItem.Item == req.inventoryItem.Item;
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

                // A category requirement is matched below by category alone, since stored
                // items carry no quality.
                if (req.inventoryItem.Item != null)
                {
                    switch (type)
                    {
                        case Type.JointType:
                            for (int j = 0; j < items.Count; j++)
                            {
                                // Applies the JointType rule from IsItemCompatable to the stored
                                // items.
                                if (items[j].Item is JointItem && ((items[j].Item as JointItem).jointBase == (req.inventoryItem.Item as JointItem).jointBase))
                                {
                                    this.items.Add(items[j]);
                                }
                            }
                            break;
                        case Type.WeedType:
                            var str = req.inventoryItem.Item as StrainItem;
                            for (int j = 0; j < items.Count; j++)
                            {
                                if (items[j].Item is JointItem && (items[j].Item as JointItem).strain == str)
                                {
                                    this.items.Add(items[j]);
                                }
                            }
                            break;
                        case Type.SpecificJoint:
                            for (int j = 0; j < items.Count; j++)
                            {
                                if(items[j].Item == req.inventoryItem.Item)
                                {
                                    this.items.Add(items[j]);
                                }
                            }
                            break;
                        case Type.Generic:
                        case Type.Pack:
                            for (int j = 0; j < items.Count; j++)
                            {
                                if (items[j].Item == req.inventoryItem.Item)
                                {
                                    this.items.Add(items[j]);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        if (items[j].Item.category == req.category || items[j].Item.parentCategory == req.category)
                        {
                            this.items.Add(items[j]);
                        }
                    }
                }

                float count = this.items.Count;
                // Example: 4 matching stored rolls against a target of 10 give 0.4.
                req.progress = count / req.inventoryItem.Quantity;
                if (req.progress < 1) { complete = false; }
            }
            return complete;
        }

        public override string FormatDescription(MissionRequirement req)
        {
            var text = "<b>" + (req.inventoryItem.Item != null ? FormatedItemName(req.inventoryItem.Item) : req.category.CategoryName) + "</b>";

            // Action only changes the verb, Roll or Package.
            if(action == Action.Roll)
            {
                return "Roll " + req.inventoryItem.quantity.ToString() + " " + text;
            }
            
            return "Package " + req.inventoryItem.quantity.ToString() + " " + text;
        }

        private string FormatedItemName(BI item)
        {
            switch (type)
            {
                case MissionRolling.Type.JointType:
                    // JointType removes the literal "[W]" token from the name before adding the
                    // plural; WeedType appends " joints"; every other type just adds "s".
                    return item.itemName.Replace("[W]", "")+"s";
                case MissionRolling.Type.WeedType:
                    return item.ItemName + " joints";
                default:
                    return item.itemName + "s";
            }
        }
    }
}
