/*
 * Keeps persisted StaffData for every staff item in a database and binds it to NPCStaff objects in
 * the scene. OnLoaded loads the saved list under the shop's ID, adds default entries for database
 * items with no saved entry, hands each staff object its data and group, then starts a coroutine
 * that briefly activates each staff object before spawning the hired ones at their last position.
 * Hiring, firing and XP events work on entries matched by item or object name, and XP thresholds
 * come from a power curve.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace almost
{
    public class NPCStaffManager : BaseManager
    {
        public override string ManagerID
        {
            get
            {
                // The suffix gives this manager its own save key, so data stored under the base
                // key is not read here.
                return base.ManagerID + "V2";
            }
        }

        public ItemContainer staffDB;
        public NPCPool pool;
        public List<StaffData> dataList = new List<StaffData>();
        public List<NPCStaff> staffList = new List<NPCStaff>();

        [Header("XP LOGIC VARIABLES")]
        public float xpBase = 10f;
        public float xpScale = 3f; //slope multiplier
        /// <summary>
        /// The exponent grows by 0.005 per level on top of this value, making the curve steeper as
        /// levels rise.
        /// </summary>
        public float power = 2f;

        public override void OnLoaded()
        {
            base.OnLoaded();
            // An empty list is the fallback when nothing has been saved for this shop.
            dataList = ASS.Load(shop.ID, ManagerID, new List<StaffData>());
            AddNewStaff();
            SetupStaff();
        }

        public override void OnSave()
        {
            base.OnSave();

            foreach (var item in staffList)
            {
                // Each staff runs OnPreSave before dataList is written; staff matched in
                // SetupStaff hold the same StaffData objects that are saved.
                item.OnPreSave();
            }

            ASS.Save(shop.ID, ManagerID, dataList);
        }

        void AddNewStaff()
        {
            foreach (var staff in staffDB.items)
            {
                // Only items with no existing entry get defaults, so saved progress is never
                // replaced.
                if (dataList.Where(x => x.Item == staff).Count() <= 0)
                {
                    StaffData newEntry = new StaffData();
                    newEntry.Item = staff;
                    newEntry.Data = CreateStaffData(staff as StaffItem);
                    dataList.Add(newEntry);
                }
            }
        }

        void RemoveOldStaff()
        {
            for (int i = dataList.Count - 1; i >= 0; --i)
            {
                if (dataList[i].Item == null)
                {
                    dataList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// New staff start unhired at level 1 with zero XP and zero stoned, with a SkillPromote
        /// job, and with startedWorkAt at negative infinity until HireStaff sets the current time.
        /// </summary>
        StaffStats CreateStaffData(StaffItem staffItem)
        {
            StaffStats stats = new StaffStats();
            stats.isHired = false;

            List<StatValue> s = new List<StatValue>();

            StatValue level = new StatValue();
            level.type = Stat.Type.Levels;
            level.value = 1;

            StatValue XP = new StatValue();
            XP.type = Stat.Type.XP;
            XP.value = 0;

            StatValue stoned = new StatValue();
            stoned.type = Stat.Type.Stoned;
            stoned.value = 0;

            s.Add(level);
            s.Add(XP);
            s.Add(stoned);

            stats.stats = s;

            StatValue job = new StatValue();
            job.type = Stat.Type.SkillPromote;
            stats.job = job;

            stats.startedWorkAt = float.NegativeInfinity;
            return stats;
        }

        void SetupStaff()
        {
            foreach (var staff in staffList)
            {
                staff.shop = this.shop;

                // When no saved entry matches, the staff keeps the npcData it already had; the
                // pool's group is assigned either way.
                StaffData data = System.Array.Find(dataList.ToArray(), x => x.Item == staff.npcData.Item);
                if (data != null)
                {
                    staff.npcData = data;
                }

                staff.npcData.group = pool.poolSettings.npcSettings;
                staff.Inventory.OnLoaded();
            }

            StartCoroutine(nameof(EnableStaff));
        }

        IEnumerator EnableStaff()
        {
            // Each staff is active for two end-of-frame waits and then disabled, one after
            // another, so n staff take about 2n frames before the hired ones are placed.
            foreach (var staff in staffList)
            {
                staff.gameObject.SetActive(true);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                staff.gameObject.SetActive(false);
            }

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            foreach (var staff in staffList)
            {
                if (staff.Data.isHired)
                {
                    staff.gameObject.SetActive(true);
                    // The saved position is raised by 0.01 units before spawning.
                    staff.OnSpawned(staff.Data.lastPosition + (Vector3.up * 0.01f), pool);
                }
                else if (staff.gameObject.activeInHierarchy)
                {
                    staff.OnDespawned();
                    staff.gameObject.SetActive(false);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        public bool IsStaffActive(StaffData data)
        {
            NPCStaff staff = staffList.FirstOrDefault(x => x.npcData.Item == data.Item);
            if (staff != null && staff.gameObject.activeInHierarchy)
                return true;

            return false;
        }

        public NPCStaff GetStaff(StaffData data)
        {
            return staffList.FirstOrDefault(x => x.npcData.Item == data.Item);
        }

        public void UpgradeSkill(StaffData data)
        {
            var staff = GetStaff(data);
            
            if (staff != null)
            {
                staff.UpdateIndicators();
            }
        }

        public void HireStaff(StaffData data)
        {
            var staff = staffList.FirstOrDefault(x => x.npcData.Item == data.Item);
            
            // Nothing changes unless a matching staff object exists and GetPaid returns true; the
            // 50 is passed to the spawner unchanged.
            if (staff != null && staff.GetPaid())
            {
                var pos = Singleton<NPCSpawner>.Instance.GetSpawnPosition(50f);

                data.Data.isHired = true;
                data.Data.startedWorkAt = Singleton<TM>.Instance.Time;
                var time = data.Data.GetStat(Stat.Type.Time);

                StatValue job = new StatValue();
                job.type = Stat.Type.SkillPromote;
                data.Data.job = job;

                staff.gameObject.SetActive(true);
                staff.OnSpawned(pos, pool);
            }
        }

        public void FireStaff(StaffData data)
        {
            // The entry is marked unhired even when no staff object matches, and any Time stat is
            // removed from its stats.
            data.Data.isHired = false;

            var staff = staffList.FirstOrDefault(x => x.npcData.Item == data.Item);
            
            if (staff)
            {
                staff.ReturnInventory();
            }

            var t = data.Data.stats.FirstOrDefault(x => x.Stat.type == Stat.Type.Time);
            if (t != null)
            {
                data.Data.stats.Remove(t);
            }
        }

        public void EarnXP(string staffID, int xp)
        {
            // Staff are matched by GameObject name, and only hired ones get the EarnXP event.
            var staff = staffList.FirstOrDefault(x => x.gameObject.name == staffID);
            if (staff != null && staff.Data.isHired)
            {
                EventHandler.ExecuteEvent(staff.gameObject, "EarnXP", xp);
            }
        }

        public int GetNextXP(int level)
        {
            // XP needed for a level is the difference between the cumulative curve at that level
            // and at the one below it.
            var a = CalculateNextXP(level);
            var b = CalculateNextXP(level - 1);
            return (a - b);
        }

        int CalculateNextXP(int level)
        {
            // With the defaults, level 1 gives (3^2.005)*10, about 90.5, so 90; level 2 gives
            // (6^2.01)*10, about 366.5, so 366; GetNextXP(2) is therefore 276, because the int
            // cast truncates.
            return (int)(Mathf.Pow(level * xpScale, power + (level * 0.005f)) * xpBase);
        }
    }
}
