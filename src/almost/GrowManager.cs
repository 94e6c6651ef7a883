/*
 * Tracks every grown plant and advances their growth on a fixed timer. It also keeps lists of
 * plants that have mites, a second mite kind, mold, are ready or are dry. Plants report those
 * states through the events registered in Awake; the first four lists are rebroadcast as plant
 * notifications, and staff read the lists to pick work. GenerateWeed rolls when a new plant's
 * problems strike and links it to its pot, and HarvestWeed pays out, clears the plant from every
 * list and destroys it.
 */
using System;
using System.Collections.Generic;
using Opsive.Shared.Events;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class GrowManager : BaseObjectManager<WeedData>
    {
        /// <summary>
        /// Serves both as the repeat interval set in Awake and as the step passed to each plant;
        /// the interval is read only once, in Awake, while the step is read on every tick.
        /// </summary>
        public static float UpdateFrequency = 1f;

        public Setting difficulty;

        /// <summary>
        /// Each list holds a plant at most once; the event handlers below add and remove entries.
        /// </summary>
        List<WeedObject> mitePlants = new List<WeedObject>();
        List<WeedObject> mitePlants2 = new List<WeedObject>();
        List<WeedObject> moldPlants = new List<WeedObject>();
        List<WeedObject> readyPlants = new List<WeedObject>();
        List<WeedObject> dryPlants = new List<WeedObject>();

        WeedObject _weed;
        
        private void Awake()
        {
            // First tick after half a second, then every UpdateFrequency.
            InvokeRepeating("UpdateGrow", 0.5f, UpdateFrequency);
            EventHandler.RegisterEvent<WeedObject, bool>(gameObject, "OnMold", OnMold);
            EventHandler.RegisterEvent<WeedObject, bool>(gameObject, "OnMites", OnMites);
            EventHandler.RegisterEvent<WeedObject, bool>(gameObject, "OnMites2", OnMites2);
            EventHandler.RegisterEvent<WeedObject, bool>(gameObject, "OnHarvest", OnHarvest);
            EventHandler.RegisterEvent<WeedObject, bool>(gameObject, "OnDry", OnDry);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<WeedObject, bool>(gameObject, "OnMold", OnMold);
            EventHandler.UnregisterEvent<WeedObject, bool>(gameObject, "OnMites", OnMites);
            EventHandler.UnregisterEvent<WeedObject, bool>(gameObject, "OnMites2", OnMites2);
            EventHandler.UnregisterEvent<WeedObject, bool>(gameObject, "OnHarvest", OnHarvest);
            EventHandler.UnregisterEvent<WeedObject, bool>(gameObject, "OnDry", OnDry);
        }

        public bool IsChill
        {
            get
            {
                return Singleton<GameSettingManager>.Instance.Difficulty == Setting.Difficulty.Chill;
            }
        }

        /// <summary>
        /// Every managed object is cast to WeedObject, so objectList must hold only plants; _weed
        /// is just reused scratch.
        /// </summary>
        void UpdateGrow()
        {
            for (int i = 0; i < objectList.Count; i++)
            {
                _weed = objectList[i] as WeedObject;
                _weed.UpdateProgress(UpdateFrequency);
            }
        }

        public override void OnInstantiated(BaseObject<WeedData> bo, WeedData dt)
        {
            base.OnInstantiated(bo, dt);
            // The Contains guard keeps a plant from being stepped twice per tick if OnInstantiated
            // runs again for it.
            if (!objectList.Contains(bo))
                objectList.Add(bo);
            InstantiateAttachmentList(bo, dt.supplements);
        }

        public WeedObject GenerateWeed(PotObject pot, StrainItem seed)
        {
            StrainItem plant = Singleton<DB>.Instance.GetWeedPlant(seed);

            // The item levels of the seed's plant and of the pot drive both the problem chances
            // and the starting quality.
            int seedQuality = plant.GetRealValue(Value.Type.ItemLevel);
            int potQuality = (pot.Data.Item as ShopItem).GetRealValue(Value.Type.ItemLevel);

            // mites
            float chance = seedQuality*2.5f;
            // Random.Range(0, 100) on ints gives 0 to 99, so the chance acts as a percentage: seed
            // level 4 gives 10, a hit on 10 of 100 rolls. A hit schedules mites at 15 to 35
            // percent of the grow time; -1 means no mites.
            float mites = UnityEngine.Random.Range(0, 100) < chance ? UnityEngine.Random.Range(plant.GetValue(Value.Type.GrowTime).value * 0.15f, plant.GetValue(Value.Type.GrowTime).value * 0.35f) : -1;
            if (Singleton<Main>.Instance.Level < 7 || IsChill)
                mites = -1;

            // mites2
            chance = (int)(plant.GetRealValue(Value.Type.THC) * 0.5f);
            // The chance is half the THC value, truncated: THC 25 gives 12. Mites2 strike at 50 to
            // 75 percent of the grow time and are only possible on plants unlocked at level 20 or
            // later.
            float mites2 = UnityEngine.Random.Range(0, 100) < chance ? UnityEngine.Random.Range(plant.GetValue(Value.Type.GrowTime).value * 0.5f, plant.GetValue(Value.Type.GrowTime).value * 0.75f) : -1;
            if (plant.unlockLevel < 20 || IsChill)
                mites2 = -1;

            // mold
            chance = seedQuality*5;
            // Mold is only rolled when no mites were scheduled, and strikes at 70 to 100 percent
            // of the grow time.
            float mold = UnityEngine.Random.Range(0, 100) < chance && mites == -1 ? UnityEngine.Random.Range(plant.GetValue(Value.Type.GrowTime).value * 0.7f, (float)plant.GetValue(Value.Type.GrowTime).value) : -1;
            // Without a mold hit, mold is still scheduled past the end of growth: grow time 600
            // gives 600 + 180 + 60 to 300, so 840 to 1080.
            if (mold == -1)
                mold = plant.GetValue(Value.Type.GrowTime).value + 180+ UnityEngine.Random.Range(plant.GetValue(Value.Type.GrowTime).value * 0.1f, plant.GetValue(Value.Type.GrowTime).value * 0.5f);
            // Below player level 4, or on Chill, there is no mold at all, overriding both cases
            // above.
            if (Singleton<Main>.Instance.Level<4 || IsChill)
                mold = -1;

            // Quality starts at 50 and drops 10 per item level the seed is above the pot: seed 5
            // in pot 3 gives 30; a better pot gives no bonus.
            int quality = 50;
            if (seedQuality > potQuality)
                quality -= (seedQuality - potQuality) * 10;

            var dt = new WeedData()
            {
                Item = plant,
                Quality = quality,
                growTime = plant.GetValue(Value.Type.GrowTime).value,
                growYield = 0,
                mite = mites,
                mite2 = mites2,
                mold = mold
            };

            // The plant is linked both to the pot object and to the pot's data.
            WeedObject weed = Singleton<PlantGenerator>.Instance.GeneratePlant(pot.transform, dt);
            pot.Weed = weed;
            pot.Data.weed = dt;
            weed.Init(pot, dt, pot.weedAnchor);
            
            return weed;
        }

        /// <summary>
        /// Builds a plant from data that already exists; unlike the seed overload it rolls nothing
        /// and leaves pot.Data.weed as it is.
        /// </summary>
        public WeedObject GenerateWeed(PotObject pot, WeedData data)
        {
            WeedObject weed = Singleton<PlantGenerator>.Instance.GeneratePlant(pot.transform, data);
            pot.Weed = weed;
            weed.Init(pot, data, pot.weedAnchor);
           
            return weed;
        }

        public bool HarvestWeed(WeedObject weedObject, bool discard)
        {
            var data = weedObject.Data;
            Shop shop = weedObject.shop;
            int yieldWeed = Mathf.RoundToInt(data.growYield);
            // Capacity is checked only for a real shop and only when the yield is kept: capacity
            // 100 holding 95 with a yield of 6 is refused. A refusal shows a hint and returns
            // false with the plant untouched.
            if (!shop.notAshop && !discard && shop.shopValues.GetValue(Value.Type.CapacityWeed, -1) < shop.shopInventory.TotalWeed + yieldWeed)
            {
                EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData()
                {
                    instant = true,
                    message = "PLACE MORE WEED STORAGE JARS FIRST!",
                    timeShown = 2
                });
                return false;
            }

            if (!discard)
            {
                // XP needs a nearly complete plant with quality of at least 0.5.
                if (data.Progress >= 0.99f && data.quality >= 0.5f)
                {
                    // Quality above 0.5 is scaled by 5 and clamped to 1 to 3, then multiplied by
                    // the item level: quality 0.8 gives 1.5, so item level 4 earns 6; quality 0.5
                    // still earns 1 times the level.
                    int xp = (int) (Mathf.Clamp((data.quality - 0.5f) * 100f / 20f, 1, 3) * data.Item.ItemLevel);
                    Singleton<Main>.Instance.EarnXP(weedObject.Pot != null ? weedObject.Pot.weedAnchor.gameObject : weedObject.gameObject,xp);
                }
                
                if (shop.shopInventory != null)
                {
                    shop.shopInventory.AddWeed(data.Item.weed, data.quality, yieldWeed);
                }
                // A failing harvest listener is only logged, so the removal below still runs.
                try
                {
                    EventHandler.ExecuteEvent<WeedObject>("OnWeedHarvested", weedObject);
                }
                catch (Exception e)
                {
                    Debug.LogError("Harvest Mission Callback Failed :" + e);
                }
            }

            try
            {
                // Removes the plant from every staff and notification list so no list keeps a
                // destroyed object.
                OnMites(weedObject, false);
                OnMites2(weedObject, false);
                OnMold(weedObject, false);
                OnHarvest(weedObject, false);
                OnDry(weedObject, false);
                if (weedObject.Pot != null)
                {
                    weedObject.Pot.Weed = null;
                    weedObject.Pot.Data.weed = null;
                }

                Singleton<PlantGenerator>.Instance.HarvestPlant(weedObject.transform.position + Vector3.up * 0.3f,data.Item);
            }
            catch (Exception e)
            {
                Debug.LogError("Harvest failed :" + e);
            }

            // Runs even if the cleanup above threw, so the plant leaves objectList either way.
            RemoveObject(weedObject);
            Destroy(weedObject.gameObject);
            return true;
        }

        public override void OnSave()
        {
            
        }

        public override void OnLoaded()
        {
           
        }

        #region Events

        /// <summary>
        /// Adds or removes the plant, ignoring duplicates and absent plants, then broadcasts the
        /// whole list under the "mites" key. OnMites2, OnMold and OnHarvest follow the same pattern
        /// with their own list and key.
        /// </summary>
        public void OnMites(WeedObject weed, bool isGot)
        {
            if (isGot)
            {
                if (!mitePlants.Contains(weed))
                    mitePlants.Add(weed);
            }
            else
            {
                if (mitePlants.Contains(weed))
                    mitePlants.Remove(weed);
            }
            EventHandler.ExecuteEvent<List<WeedObject>, string>("UpdatePlantNotifications", mitePlants, "mites");
        }

        public void OnMites2(WeedObject weed, bool isGot)
        {
            if (isGot)
            {
                if (!mitePlants2.Contains(weed))
                    mitePlants2.Add(weed);
            }
            else
            {
                if (mitePlants2.Contains(weed))
                    mitePlants2.Remove(weed);
            }
            EventHandler.ExecuteEvent<List<WeedObject>, string>("UpdatePlantNotifications", mitePlants2, "mites2");
        }

        public void OnMold(WeedObject weed, bool isGot)
        {
            if (isGot)
            {
                if (!moldPlants.Contains(weed))
                    moldPlants.Add(weed);
            }
            else
            {
                if (moldPlants.Contains(weed))
                    moldPlants.Remove(weed);
            }
            EventHandler.ExecuteEvent<List<WeedObject>, string>("UpdatePlantNotifications", moldPlants, "mold");
        }

        public void OnHarvest(WeedObject weed, bool isReady)
        {
            if (isReady)
            {
                if (!readyPlants.Contains(weed))
                    readyPlants.Add(weed);
            }
            else
            {
                if (readyPlants.Contains(weed))
                    readyPlants.Remove(weed);
            }
            EventHandler.ExecuteEvent<List<WeedObject>, string>("UpdatePlantNotifications", readyPlants, "harvest");
        }

        /// <summary>
        /// Unlike the other handlers, nothing is broadcast; this list only feeds GetWaterTarget.
        /// </summary>
        public void OnDry(WeedObject weed, bool isDry)
        {
            if (isDry)
            {
                if (!dryPlants.Contains(weed))
                    dryPlants.Add(weed);
            }
            else
            {
                if (dryPlants.Contains(weed))
                    dryPlants.Remove(weed);
            }
        }

        #endregion
        
        #region NPCStaff


        /// <summary>
        /// Staff get the first entry, the earliest added plant still listed; null when the list is
        /// empty or that entry was destroyed. GetWaterTarget works the same on the dry list.
        /// </summary>
        public GameObject GetHarvestTarget(NPCStaff staff)
        {
            if (readyPlants.Count > 0 && readyPlants[0] != null)
            {
                return readyPlants[0].gameObject;

            }
            return null;
        }
        public GameObject GetWaterTarget(NPCStaff staff)
        {
            if (dryPlants.Count > 0 && dryPlants[0] != null)
            {
                return dryPlants[0].gameObject;

            }
            return null;
        }

        /// <summary>
        /// Checks mites, then mites2, then mold, and returns the first plant whose problem the
        /// staff can treat with a supplement in stock: staff carrying only a mold cure skip past
        /// mite plants to the first moldy one.
        /// </summary>
        public GameObject GetCureTarget(NPCStaff staff)
        {
            if (mitePlants.Count > 0)
            {
                var list = staff.Inventory.Inventory.FindAll((x) => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMites) > 0);
                if (list.Count > 0)
                    return mitePlants[0].gameObject;
            }
            if (mitePlants2.Count > 0)
            {
                var list = staff.Inventory.Inventory.FindAll((x) => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMites2) > 0);
                if (list.Count > 0)
                    return mitePlants2[0].gameObject;
            }
            if (moldPlants.Count > 0)
            {
                var list = staff.Inventory.Inventory.FindAll((x) => x.Quantity > 0 && x.Item is SupplementItem && (x.Item as SupplementItem).GetRealValue(Value.Type.CureMold) > 0);
                if (list.Count > 0)
                    return moldPlants[0].gameObject;
            }
            return null;
        }

        #endregion
    }
}
