/*
 * Runs a timed plant-growing task that starts when the player gets high enough on one required
 * strain. The "OnPlayerGotHigh" handler calls StartEvent when the high from reqWeed, or from a
 * joint of it, passes minHigh. StartEvent resets the "plantsGrown" dialogue variable and shows
 * parent. It then spawns up to plantCount pots with half-grown plants near this object and listens
 * for "OnWeedHarvested" to count harvests of the configured seed. A later drop below minHigh calls
 * StopEvent, which removes the pots that were added and resets the counter. StopEvent uses
 * potManager, which only StartEvent assigns, so StartEvent must run first.
 */
using DarkTonic.MasterAudio;
using DarkTonic.MasterAudio.Examples;
using Opsive.Shared.Inventory;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class EventHarvest420 : MonoBehaviour
    {
        public GameObject parent;
        public float spawnRadius;
        /// <summary>
        /// This is a float used as a loop bound, so a fractional value rounds up: 2.5 makes three
        /// spawn attempts (i = 0, 1, 2).
        /// </summary>
        public float plantCount;
        public LayerMask raycastLAyers;
        public PotItem pot;
        public StrainItem weed;

        public Shop shop;

        public DialogueSystemTrigger onStartTask;

        // req for playing pot event
        public float minHigh;
        public StrainItem reqWeed;

        // reqs for completion
        public int missionReq;

        PotManager potManager;
        GrowManager growManager;
        /// <summary>
        /// Pots of type pot that existed before StartEvent spawned anything. StopEvent keeps these
        /// and removes only the other pots of that type.
        /// </summary>
        List<BaseObject<PotData>> ownedPots;

        /// <summary>
        /// Gates OnGotHigh, so a rising high starts the event only once, and only an active event
        /// can be stopped.
        /// </summary>
        public bool IsActive;

        private void Start()
        {
            // This is registered in Start and unregistered in OnDestroy, so the handler stays subscribed for
            // the life of the object.
            EventHandler.RegisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<AttributeTracker, BI, float>("OnPlayerGotHigh", OnGotHigh);
            // Harvest events are normally unregistered in StopEvent. This call also covers the
            // object being destroyed while the event is still active.
            EventHandler.UnregisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvested);
        }

        /// <summary>
        /// Starts only on a positive change while inactive, when the strain matches and
        /// tracker.High is strictly above minHigh. Stops only on a negative change while active,
        /// when the high is strictly below minHigh. A high exactly equal to minHigh does neither.
        /// </summary>
        private void OnGotHigh(AttributeTracker tracker, BI strainType, float amount)
        {
            if (amount > 0 && !IsActive)
            {
                BI bi = strainType;

                // A joint counts as its strain, so smoking a joint of reqWeed triggers the event
                // the same way as the strain itself.
                if (bi is JointItem)
                {
                    bi = (bi as JointItem).strain;
                }

                if (bi == reqWeed && tracker.High > minHigh)
                {
                    StartEvent();

                    return;
                }
            }
            else if (amount < 0 && IsActive && tracker.High < minHigh)
            {
                StopEvent();
            }
        }

        private void OnWeedHarvested(WeedObject weedObject)
        {
            Debug.Log("weed harvested " + weedObject.itemData.Item.ItemName);
            // Only plants whose item is the very seed that WeedDB returns for weed are counted.
            // Other strains in the same grow area are ignored.
            if (weedObject != null && weedObject.itemData.Item != null && weedObject.itemData.Item == Singleton<WeedDB>.Instance.GetSeed(weed))
            {
                // The Lua variable is read as an int, incremented, and written back as a double,
                // since Lua numbers are doubles: 3 becomes 4.0.
                DialogueLua.SetVariable("plantsGrown", Convert.ToDouble(DialogueLua.GetVariable("plantsGrown").asInt + 1));
                // Pushes the new plantsGrown value to the quest tracker display.
                DialogueManager.SendUpdateTracker();
            }
        }

        /// <summary>
        /// Called both on start and on stop, so every run of the task counts from zero.
        /// </summary>
        public void ResetMissionValues()
        {
            DialogueLua.SetVariable("plantsGrown", 0);
        }

        public void StartEvent()
        {
            IsActive = true;

            onStartTask.Fire(transform);

            // Harvests are only counted while the event is active. StopEvent removes this
            // subscription.
            EventHandler.RegisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvested);

            ResetMissionValues();

            parent.SetActive(true);

            potManager = (PotManager)shop.GetManager<PotManager>();
            growManager = (GrowManager)shop.GetManager<GrowManager>();

            StrainItem seed = Singleton<WeedDB>.Instance.GetSeed(weed);

            // The snapshot is taken before the spawn loop. This ordering is what lets StopEvent
            // tell newly spawned pots apart from the player's own.
            ownedPots = new List<BaseObject<PotData>>(potManager.objectList.FindAll((p) => p.itemData.Item == pot));


            for (int i = 0; i < plantCount; i++)
            {
                // Picks a random point within spawnRadius of this object and raises it to y = 100.
                // A 200-unit downward ray then finds ground anywhere between y 100 and y -100.
                // Points whose ray misses raycastLAyers are skipped, so fewer than plantCount pots
                // may appear.
                Vector3 pos = transform.position + UnityEngine.Random.insideUnitSphere * spawnRadius;
                pos.y = 100;

                RaycastHit hit;
                if (Physics.Raycast(pos, Vector3.down, out hit, 200f, raycastLAyers))
                {
                    // Each plant starts with growProgress between 120 and 239 (the int Range
                    // excludes 240) and with water and quality preset. Its grow time and yield are
                    // read from the seed's values.
                    WeedData wd = new WeedData()
                    {
                        Item = seed,
                        Quality = 100,
                        growProgress = UnityEngine.Random.Range(120, 240),
                        waterRemaining = 42,
                        growTime = seed.GetValue(Value.Type.GrowTime).value,
                        growYield = seed.GetValue(Value.Type.Yield).value,
                        mite = -1,
                        mold = -1,
                    };

                    PotData pd = new PotData()
                    {
                        Item = pot,
                        Quality = 100,
                        position = hit.point,
                        weed = wd,
                    };

                    potManager.InstantiateObject(pd);
                }
            }

            // Locks every pot of this type in place, including pots the player already owned.
            foreach (BaseObject<PotData> obj in potManager.objectList.FindAll((p) => p.itemData.Item == pot))
            {
                obj.m_Movable.canMove = false;
            }

            // Waters every plant in the grow manager whose item is the event seed.
            foreach (BaseObject<WeedData> weedObj in growManager.objectList.FindAll((p) => p.itemData.Item == seed))
            {
                (weedObj as WeedObject).AddWater();
            }
        }

        public void StopEvent()
        {
            IsActive = false;

            EventHandler.UnregisterEvent<WeedObject>("OnWeedHarvested", OnWeedHarvested);

            ResetMissionValues();

            // Selects pots of this type that are not in the ownedPots snapshot. Each one is
            // unregistered from the manager before it is despawned.
            foreach (BaseObject<PotData> obj in potManager.objectList.FindAll((p) => p.itemData.Item == pot && (ownedPots == null || !ownedPots.Contains(p))))
            {
                potManager.RemoveObject(obj);
                obj.Despawn();
            }

            parent.SetActive(false);
        }

    }
}
