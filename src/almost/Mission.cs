/*
 * Base asset for missions: each has requirements, whose averaged progress gives mission progress,
 * and rewards paid on completion. Setup links a mission to its MissionList, loads its MissionData
 * saved under the shop and mission ID, and activates or completes it; subclasses supply PostLoad,
 * PreSave and RequirementsMet to move their own state in and out of the data payload. Activation
 * raises OnMissionActive and checks requirements at once, and completion pays rewards, saves and
 * raises OnMissionComplete. MissionData holds the saved flags and serialized payload, while
 * MissionRequirement and MissionReward describe targets and payouts with icons and text by type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public abstract class Mission : ScriptableObject
    {
        public string missionTitle;
        [TextArea(5, 20)] public string missionDecsription;
        public Sprite missionIcon;
        public int unlockLevel;
        public bool unlockable;
        public bool shopSpecific;

        /// <summary>
        /// Saved flags and payload; replaced on each LoadData and Reset.
        /// </summary>
        protected MissionData data = new MissionData();
        protected MissionList manager;
        [NonSerialized] protected MissionRequirement req;

        public List<MissionRequirement> requirements = new List<MissionRequirement>();
        public List<MissionReward> rewards = new List<MissionReward>();

        /// <summary>
        /// Save key within the shop's data; defaults to the asset name, so renaming the asset
        /// detaches it from saved progress.
        /// </summary>
        public virtual string ID { get { return this.name; } }

        public abstract void PostLoad();
        public abstract void PreSave();
        public abstract bool RequirementsMet();

        public virtual bool IsComplete
        {
            get { return data.isComplete; }
            set { data.isComplete = value; }
        }

        public virtual bool IsActive
        {
            get { return data.isActive; }
            set { data.isActive = value; }
        }

        /// <summary>
        /// Mean of requirement progress clamped to 0 to 1, e.g. progresses 1 and 0.5 give 0.75.
        /// </summary>
        public virtual float Progress
        {
            get
            {
                var p = 0f;

                foreach (var r in requirements)
                {
                    p += r.progress;
                }

                return Mathf.Clamp(p / requirements.Count, 0, 1f);
            }
        }

        /// <summary>
        /// Order matters: data loads first so IsActive and IsComplete reflect the save, and
        /// requirements get their mission before activation checks them.
        /// </summary>
        public virtual void Setup(MissionList manager)
        {
            this.manager = manager;
            LoadData();

            // assign these requirements to this Mission
            requirements.ForEach(r => r.mission = this);

            // activate mission if not yet complete and it is in an active state.
            if ((IsActive && !IsComplete) || ShouldActivate()) { ActivateMission(); }

            // complete requirements if quest status is set to completed
            if(IsComplete) { CompleteRequirements(); }
        }

        /// <summary>
        /// Used for missions loaded as complete: fills every requirement and empties the payload
        /// before saving.
        /// </summary>
        void CompleteRequirements()
        {
            requirements.ForEach(r => r.progress = 1); // complete all requirements
            data.payload = new byte[] { };
            SaveData();
        }

        /// <summary>
        /// Reads the data saved under the manager's shop ID, with a new MissionData as default
        /// argument, then lets the subclass rebuild its state; manager and its shop must be set.
        /// </summary>
        public void LoadData()
        {
            data = ASS.Load(manager.shop.ID, ID, new MissionData());
            PostLoad();
        }

        /// <summary>
        /// PreSave runs even without a shop, but nothing is written unless manager and shop exist.
        /// </summary>
        public void SaveData()
        {
            PreSave();
            if (manager != null && manager.shop != null) { ASS.Save(manager.shop.ID, ID, data); }
        }

        /// <summary>
        /// OnMissionAvailable fires only when the mission was not active before, so reactivating a
        /// loaded active mission stays quiet.
        /// </summary>
        public virtual void ActivateMission()
        {
            if (!IsActive)
            {
                NotifyOfMission();
            }

            data.isActive = true;
            EventHandler.ExecuteEvent<Mission, bool>("OnMissionActive", this, true);

            DoRequirementsCheck();
        }

        /// <summary>
        /// Does nothing once complete, or before the mission belongs to a shop.
        /// </summary>
        public void DoRequirementsCheck()
        {
            if (IsComplete) { return; }

            if (manager != null && manager.shop != null && RequirementsMet()) { OnMissionComplete(); }
        }

        public void NotifyOfMission()
        {
            EventHandler.ExecuteEvent("OnMissionAvailable", this);
        }

        /// <summary>
        /// Unlockable missions never auto-activate; they need an explicit ActivateMission, for
        /// example from a Mission reward.
        /// </summary>
        public virtual bool ShouldActivate()
        {
            if (IsActive || IsComplete || Main.Instance.XPDisabled || unlockLevel > Main.Instance.Level || unlockable) { return false; }

            return true;
        }

        /// <summary>
        /// Flags are set before rewards are paid and saved; a Mission reward activates its linked
        /// mission directly.
        /// </summary>
        public virtual void OnMissionComplete()
        {
            IsActive = false;
            IsComplete = true;

            // give rewards
            foreach (var reward in rewards)
            {
                switch (reward.type)
                {
                    case MissionReward.Type.Cash: Main.Instance.EarnCash(reward.amount); break;
                    case MissionReward.Type.XP: Main.Instance.EarnXP(null, reward.amount); break;
                    case MissionReward.Type.Item: Main.Instance.Inventory.Add(reward.item.Item, reward.item.SimpleQuality, reward.item.Quantity); break;
                    case MissionReward.Type.Mission: reward.mission.ActivateMission(); break;
                }
            }

            SaveData();

            EventHandler.ExecuteEvent("OnMissionComplete", this);

            EventHandler.ExecuteEvent("OnMissionActive", this, true);
        }

        /// <summary>
        /// All three checks must pass: no target item or the same item, no category or a match on
        /// the item's category or parent category, and quality at least the required one, e.g.
        /// required 2 accepts 3 but not 1.
        /// </summary>
        public virtual bool IsItemCompatable(MissionRequirement req, InventoryItem inventoryItem)
        {
            if (req.inventoryItem.Item == null || req.inventoryItem.Item == inventoryItem.Item) // item is none or item is target item
            {
                if (                                                                            // category
                    req.category == null ||
                    req.category == inventoryItem.Item.category ||
                    req.category == inventoryItem.Item.parentCategory
                    )
                {
                    if (req.inventoryItem.quality <= inventoryItem.quality ) // quality
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public virtual string FormatDescription(MissionRequirement req)
        {
            return req.Description;
        }

        /// <summary>
        /// Restarts as active and incomplete with empty payload and zero progress, saves, then lets
        /// the subclass rebuild state from the cleared data.
        /// </summary>
        public virtual void Reset()
        {
            data = new MissionData();
            data.isActive = true;
            data.isComplete = false;
            data.payload = new byte[] { };
            foreach (var r in requirements)
            {
                r.progress = 0f;
            }

            SaveData();
            PostLoad();
        }
    }

    /// <summary>
    /// Saved state of one mission; payload holds subclass data as serialized bytes.
    /// </summary>
    [Serializable]
    public class MissionData
    {
        public bool isComplete;
        public bool isActive;
        public byte[] payload = new byte[] { };

        /// <summary>
        /// Stores nothing for null data or once the mission is complete, leaving an empty payload.
        /// </summary>
        public virtual void SetPayload<T>(T data)
        {
            if (data != null && !isComplete)
            {
                payload = Serializer.SerializeValue(data);
            }
            else
            {
                payload = new byte[] { };
            }
        }

        /// <summary>
        /// An empty payload yields default(T), e.g. null for reference types.
        /// </summary>
        public virtual T GetPayload<T>()
        {
            if (payload.Length > 0)
            {
                return Serializer.DeserializeValue<T>(payload);
            }
            else
            {
                return default(T);
            }
        }

        public virtual void ClearPayload()
        {
            payload = new byte[] { };
        }
    }

    [Serializable]
    public class MissionRequirement
    {
        public enum Type { Item, Value, Category, Other }
        public Type type;

        public ItemValue itemValue;
        public InventoryItem inventoryItem;
        public Category category;
        public NPCGroup npcGroup;

        public Mission mission { get; set; }

        /// <summary>
        /// Not serialized with the requirement; completed missions set it to 1 during Setup and
        /// Reset sets it to 0.
        /// </summary>
        [NonSerialized] public float progress;

        /// <summary>
        /// Category requirements use the default branch: the category icon when set, else the NPC
        /// group's icon.
        /// </summary>
        public Sprite Icon
        {
            get
            {
                switch (type)
                {
                    case Type.Item:     return inventoryItem.Item.preview;
                    case Type.Value:    return itemValue.valueType.icon;
                    case Type.Other:    return mission.missionIcon;
                    default:            return category != null ? category.icon : npcGroup.icon;
                }
            }
        }

        /// <summary>
        /// Other shares the default branch, so it reads the category name or the NPC group type.
        /// </summary>
        public string Description
        {
            get
            {
                switch (type)
                {
                    case Type.Item:     return inventoryItem.Item.ItemName;
                    case Type.Value:    return itemValue.valueType.ValueName;
                    case Type.Other:
                    default:            return category != null ? category.categoryName : npcGroup.groupType.ToString();
                }
            }
        }

        /// <summary>
        /// Lets the owning mission type format the text; mission must be set, which Mission.Setup
        /// does.
        /// </summary>
        public string FormatedDescription
        {
            get
            {
                return mission.FormatDescription(this);
            }
        }
    }

    [Serializable]
    public class MissionReward
    {
        public enum Type { Cash, XP, Item, Mission }
        public Type type;

        public int amount;
        public InventoryItem item;
        public Value value;

        public Mission mission;

        /// <summary>
        /// Prefers a linked mission's icon, then the item preview, then the value icon.
        /// </summary>
        public Sprite Icon
        {
            get
            {
                if(mission != null)
                {
                    return mission.missionIcon;
                }
                else if (item != null && item.Item != null)
                {
                    return item.Item.preview;
                }
                else
                {
                    return value.icon;
                }
            }
        }
    }
}
