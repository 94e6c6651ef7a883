/*
 * Drives a staff NPC. It reads its stats from the StaffData held in npcData and runs a recurring
 * employment check. That check pays a salary from the player's cash every 3600 time units and
 * makes the staff quit once more than 3900 have passed without pay. XP gains lead to level-ups
 * that grant skill points, shown by an indicator object. Every stat change goes through
 * UpdateStat, which clamps values and raises OnStatChanged for the HUD. GetInventory filters
 * either the staff's own StaffInventory or the shop inventory by job, and despawning saves stats
 * into the item payload along with the inventory.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using System.Collections.Generic;
using UnityEngine;

namespace almost {
    public class NPCStaff : NPC {
        public enum GrowStaffState {
            Hervest,
            Cure,
            Water,
            Plant
        }

        /// <summary>
        /// Stored in the behavior tree variable "consumable", so the tree and this class share one
        /// value; the getter casts whatever the tree holds to InventoryItem.
        /// </summary>
        public InventoryItem consumable {
            get { return (InventoryItem)behaviorTree.GetVariable("consumable").GetValue(); }
            set { behaviorTree.SetVariableValue("consumable", value); }
        }
        /// <summary>
        /// Every stat and payload access in this class goes through this property, which reads from
        /// the StaffData in npcData and logs an error naming the object when npcData is not
        /// StaffData.
        /// </summary>
        public virtual StaffStats Data {
            get {
                if(!(npcData is StaffData)) {
                    Debug.LogError(name + " staff data doesn't exist");
                }
                return (npcData as StaffData).Data;
            }
        }
        public override bool IsNotObject { get { return true; } }

        /// <summary>
        /// Reused buffer returned by GetInventory, so each call clears the list a previous caller
        /// may still hold.
        /// </summary>
        private List<InventoryItem> reqInventory = new List<InventoryItem>();

        AttributeManager attribute;
        private string healthAttribute = "Health";

        public GameObject skillIndicator;
        private StaffInventory inventory;
        /// <summary>
        /// Fetches the StaffInventory component on first access; it can still be null when the
        /// object has none, which IsGotInventory and ReturnInventory check.
        /// </summary>
        public StaffInventory Inventory {
            get {
                if(inventory == null) {
                    inventory = GetComponent<StaffInventory>();
                }
                return inventory;
            }
        }
        public Stat.Type Job { get { return Data.job.Stat.type; } }
        /// <summary>
        /// Game time elapsed in the current pay period, since startedWorkAt is reset to the present
        /// time whenever a salary is paid.
        /// </summary>
        public float TimeWorked { get { return Singleton<TM>.Instance.Time - Data.startedWorkAt; } }
        
        /// <summary>
        /// Handle to the pending 60-second employment check, kept so QuitJob can cancel it.
        /// </summary>
        ScheduledEventBase employmentCheck;
        const string merchCat = "Merch";
        public override string ItemName {
            get { return (npcData as StaffData).Name; }
        }
        protected override void Awake() {
            base.Awake();
            attribute = gameObject.GetCachedComponent<AttributeManager>();
        }
        /// <summary>
        /// Hired staff stay active; only unhired staff run the save path in OnDespawned and are
        /// deactivated.
        /// </summary>
        public override void Despawn() {
            if(!Data.isHired) {
                OnDespawned();
                gameObject.SetActive(false);
            }
        }
        public override void OnSpawned(Vector3 position, NPCPool pool) {
            base.OnSpawned(position, pool);
            CheckEmploymentStatus();
        }
        /// <summary>
        /// Saving goes through the Inventory property, so the cached component is filled if
        /// nothing has read it yet.
        /// </summary>
        public override void OnDespawned() {
            base.OnDespawned();
            itemData.SetPayload(Data);
            Inventory.OnSave();
        }
        protected override void OnEnable() {
            base.OnEnable();
            // Registered on this GameObject, so only EarnXP events sent to this staff object add
            // XP; OnDisable removes the same handler.
            EventHandler.RegisterEvent<int>(gameObject, "EarnXP", EarnXP);
        }
        protected override void OnDisable() {
            base.OnDisable();
            EventHandler.UnregisterEvent<int>(gameObject, "EarnXP", EarnXP);
        }
        public void Smoke(InventoryItem item) {
            UseInventoryItem(item);
        }
        /// <summary>
        /// For a ShopItem, one unit is taken from the stack, a single-unit copy goes into the
        /// behavior tree's consumable slot, and Stoned rises by THC × 5 × quality, truncated; e.g.
        /// THC 2 and quality 1.5 add 15.
        /// </summary>
        protected override void UseInventoryItem(InventoryItem inventoryItem) {
            base.UseInventoryItem(inventoryItem);
            if(inventoryItem.Item is ShopItem) {
                inventoryItem.Quantity--;
                consumable = new InventoryItem() { Item = inventoryItem.Item, quality = inventoryItem.quality, quantity = 1 };
                UpdateStat(Stat.Type.Stoned, (int)((inventoryItem.Item as ShopItem).GetRealValue(Value.Type.THC) * 5 * inventoryItem.quality));
            }
        }
        public override string AbilityMessage() {
            return (npcData as StaffData).Name;
        }

        public override void OnPreSave() {
            // Captures the current world position before the stats are written back into npcData
            // for saving.
            Data.lastPosition = transform.position;
            npcData.SetPayload(Data);
        }

        /// <summary>
        /// While hired, the next check is scheduled before anything else, so QuitJob can cancel it.
        /// For example, after 3700 units with no cash OnCantPayStaff fires, and at 3960 the staff
        /// quits. Unhired staff end the loop because nothing is rescheduled.
        /// </summary>
        void CheckEmploymentStatus() {// hired
            if(Data.isHired) {
                employmentCheck = SchedulerBase.Schedule(60f, () => { CheckEmploymentStatus(); });
                float worked = TimeWorked;
                if(worked > 3600f) {// get salary
                    if(GetPaid()) {
                        Data.startedWorkAt = Singleton<TM>.Instance.Time;
                    } else {
                        if(worked > 3900f) {// quit job
                            QuitJob();
                        } else {
                            EventHandler.ExecuteEvent<NPCStaff>("OnCantPayStaff", this);
                        }

                    }
                }
                UpdateIndicators();
            }
        }
        /// <summary>
        /// Clears the Stoned stat, removes the staff through the shop's staff manager and cancels
        /// the pending employment check so the loop stops.
        /// </summary>
        void QuitJob() {
            EventHandler.ExecuteEvent<NPCStaff>("OnStaffQuit", this);
            Data.GetStat(Stat.Type.Stoned).value = 0;
            shop.staffManager.FireStaff(npcData as StaffData);
            SchedulerBase.Cancel(employmentCheck);
        }

        /// <summary>
        /// Succeeds only when Main.SpendCash accepts the full salary from StaffData.
        /// </summary>
        public bool GetPaid() {
            if(Singleton<Main>.Instance.SpendCash((npcData as StaffData).Salary)) {
                return true;
            }
            return false;
        }
        public void EarnXP(int xp) {
            UpdateStat(Stat.Type.XP, xp);
            IsLevelUP();
        }

        /// <summary>
        /// Handles at most one level per call: with a threshold of 100 and XP 130, Levels rises by
        /// one, XP is set to 30 without a HUD event, and one skill point is granted.
        /// </summary>
        public void IsLevelUP() {
            int levelUP = GetNextXP();
            int xp = Data.GetStat(Stat.Type.XP).value;
            if(xp >= levelUP) {
                UpdateStat(Stat.Type.Levels, 1);
                UpdateStat(Stat.Type.XP, xp - levelUP, true, false);
                Data.points++;
                UpdateIndicators();
            }
        }

        /// <summary>
        /// Shows the indicator while unspent points remain and hides it at zero; each branch only
        /// toggles when the current state differs.
        /// </summary>
        public void UpdateIndicators() {
            if(skillIndicator.activeInHierarchy && Data.points < 1) {
                skillIndicator.SetActive(false);
            }
            if(!skillIndicator.activeInHierarchy && Data.points > 0) {
                skillIndicator.SetActive(true);
            }
        }
        int GetNextXP() {
            return shop.staffManager.GetNextXP(Data.GetStat(Stat.Type.Levels).value);
        }

        /// <summary>
        /// Stats missing from Data are ignored. For XP, maxValue is refreshed to the next-level
        /// threshold first so the clamp uses it. Relative changes clamp between range.x and
        /// MaxValue, while absolute changes set the value unclamped. The HUD event gets the real
        /// delta for absolute changes but the requested amount for relative ones; e.g. value 90,
        /// max 100, add 20 gives 100 and reports 20.
        /// </summary>
        public void UpdateStat(Stat.Type type, int value, bool absolute = false, bool showInHud = true) {
            StatValue s = Data.GetStat(type);
            if(s == null) return;
            if(type == Stat.Type.XP) {
                s.maxValue = GetNextXP();
            }
            int add = value;
            if(absolute) {
                add = value - s.value;
                s.value = value;
            } else {
                s.value = (int)Mathf.Clamp(s.value + value, s.Stat.range.x, s.MaxValue);
            }
            if(showInHud) EventHandler.ExecuteEvent("OnStatChanged", jawTransform.gameObject, type, add, s.value);
        }

        /// <summary>
        /// Security staff always count as equipped; every other job needs at least one matching
        /// item from GetInventory.
        /// </summary>
        public bool IsGotInventory() {
            if(Inventory == null) return false;
            if(Job == Stat.Type.SkillSecure) {
                return true;
            }
           return GetInventory().Count > 0;
        }

        /// <summary>
        /// Promoters keep joints in stock, growers strain items with a weed set, and stockers
        /// spot-compatible items in the Merch category. Security and unlisted jobs get an empty
        /// list.
        /// </summary>
        public virtual List<InventoryItem> GetInventory() {
            List<InventoryItem> list = Inventory.Inventory;
            reqInventory.Clear();
            switch(Job) {
                case Stat.Type.SkillSecure:
                    break;
                case Stat.Type.SkillPromote:
                    for(int i = 0; i < list.Count; i++) {
                        InventoryItem ii = list[i];
                        if(ii.quantity > 0 && ii.Item as JointItem != null) {
                            reqInventory.Add(ii);
                        }
                    }
                    return reqInventory;
                case Stat.Type.SkillGrow:
                    for(int i = 0; i < list.Count; i++) {
                        InventoryItem ii = list[i];
                        if(ii.quantity > 0 && ii.Item as StrainItem != null && (ii.Item as StrainItem).weed != null) {
                            reqInventory.Add(ii);
                        }
                    }
                    return reqInventory;
                case Stat.Type.SkillStock:
                    for(int i = 0; i < list.Count; i++) {
                        InventoryItem ii = list[i];
                        if(ii.quantity > 0 && (ii.Item as ShopItem).isSpotCompat && string.Equals(ii.Item.parentCategory.CategoryName, merchCat)) {
                            reqInventory.Add(ii);
                        }
                    }
                    return reqInventory;
                case Stat.Type.SkillSell:
                    // Sellers read the shop's inventory rather than their own, taking strain items
                    // with no weed set.
                    ShopInventory sh = shop.shopInventory;
                    for(int i = 0; i < sh.Inventory.Count; i++) {
                        InventoryItem ii = sh.Inventory[i];
                        if(ii.quantity > 0 && ii.Item as StrainItem != null && (ii.Item as StrainItem).weed == null) {
                            reqInventory.Add(ii);
                        }
                    }
                    return reqInventory;
            }
            return new List<InventoryItem>();
        }

        /// <summary>
        /// Adds each carried stack back to the shop with its simplified quality, then empties the
        /// staff inventory and saves it.
        /// </summary>
        public void ReturnInventory() {
            if(Inventory == null) return;
            List<InventoryItem> list = Inventory.inventory;
            foreach(InventoryItem ii in list) {
                shop.shopInventory.Add(ii.Item, ii.SimpleQuality, ii.quantity);
            }
            Inventory.inventory.Clear();
            Inventory.OnSave();
        }

        protected override void OnDamage(float amount, Vector3 position, Vector3 force, GameObject attacker, Collider hitCollider) {
            base.OnDamage(amount, position, force, attacker, hitCollider);
            // The hint appears only for hits by the player that leave Health under 50.
            if(attacker.CompareTag(playerTag) && attribute.GetAttribute(healthAttribute).Value < 50) {
                EventHandler.ExecuteEvent("ShowHint", new HintData() { instant = true, message = "WATCH OUT! YOU'RE ABOUT TO GIVE " + ItemName + " A CONCUSSION!" });
            }
        }
        protected override void OnDeath(Vector3 position, Vector3 force, GameObject attacker) {
            base.OnDeath(position, force, attacker);
            // Only a death caused by the player wipes the stats and fires the staff.
            if(attacker.CompareTag(playerTag)) {
                EventHandler.ExecuteEvent("ShowHint", new HintData() { instant = true, message = "GOOD JOB! " + ItemName + " IS NOW A VEGETABLE!" });
                Data.ClearStats();
                QuitJob();
            }
        }

        /// <summary>
        /// The contact high is added to Stoned, truncated to an integer.
        /// </summary>
        protected override void OnGotContactHigh(BI item, float high) {
            base.OnGotContactHigh(item, high);
            UpdateStat(Stat.Type.Stoned, (int)high);
        }
    }
}
