/*
 * Handles one component installed on a grow setup. On setup it spawns visual child pieces after
 * short delays. If its function is Water, it registers itself as the setup's water source. Its
 * quality then falls over time until it breaks. The parent setup calls Degrade with elapsed time,
 * and Break notifies every child spawned so far and clears the setup's water fields. Despawning
 * clears those fields only if this component's data is still the registered water source. A child
 * spawned after a break is marked broken as soon as it appears.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Utility;

namespace almost
{
    public class SetupComponentObject : BaseObject<ComponentData>
    {
        /// <summary>
        /// Filled only by the delayed spawn callbacks, so right after setup it can be empty or
        /// partly filled; Break walks whatever has arrived.
        /// </summary>
        private List<ComponentChild> childComponents = new List<ComponentChild>();
        public bool IsBroken;
        /// <summary>
        /// Cast of the parent object; null when the parent is not a SetupObject.
        /// </summary>
        public SetupObject GrowSetup => parentBO as SetupObject;

        protected override void OnSetup(ItemData data)
        {
            // Cleared before spawning, because the spawn callbacks read IsBroken when they run and
            // must start from a working state.
            IsBroken = false;
            base.OnSetup(data);
            InstantiateChildren();
            Reconfigure();
            // Registers this data as the setup's water source; the setup's WaterRemaining reads
            // and writes this data's componentValue.
            if (Data.GetItem<ComponentItem>().function == ComponentItem.Function.Water)
            {
                GrowSetup.WaterComponent = Data;
                GrowSetup.WaterCapacity = itemData.GetItem<ComponentItem>().GetRealValue(Value.Type.WaterCapacity);
            }
        }

        public void Degrade(float time)
        {
            // Quality drops by elapsed time as a fraction of Durability: with Durability 200 and
            // time 10, quality falls by 0.05 per call.
            var timePassedPercentage = time / itemData.GetItem<ComponentItem>().GetRealValue(Value.Type.Durability);
            Data.quality -= timePassedPercentage;
            // The IsBroken guard makes Break run once, even though later calls keep lowering
            // quality below zero.
            if (Data.quality <= 0 && !IsBroken)
            {
                Break();
            }
         }

        public virtual void Break()
        {
            IsBroken = true;
            for (var i = 0; i < childComponents.Count; i++)
            {
                childComponents[i].OnBroke();
            }            

            // A broken water component stops supplying the setup, so the setup then reports zero
            // capacity and zero water.
            if (itemData.GetItem<ComponentItem>().function == ComponentItem.Function.Water)
            {
                GrowSetup.WaterComponent = null;
                GrowSetup.WaterCapacity = 0;
                GrowSetup.WaterRemaining = 0;
            }
        }

        public virtual void InstantiateChildren()
        {
            var setupSize = GrowSetup.spots.Length;
            var item = Data.GetItem<ComponentItem>();
            // Size-based items spawn one prefab for the whole setup, picked by matching potCount
            // to the number of spots; if no prefab matches, nothing spawns.
            if (item.sizeBased)
            {
                var prefabPot = item.prefabs.FirstOrDefault(p => p.potCount == setupSize);
                if (prefabPot != null)
                {
                    // Spawned 0.2 seconds later; IsBroken is checked when the callback runs, so a
                    // break in the meantime still reaches the child.
                    SchedulerBase.Schedule(0.2f, () =>
                    {
                        var child = Instantiate(prefabPot.prefab, Vector3.zero, Quaternion.identity, transform).GetCachedComponent<ComponentChild>();
                        childComponents.Add(child);
                        child.Place(transform);
                        if (IsBroken)
                        {
                            child.OnBroke();
                        }
                    });
                }
            }
            else
            {
                // Otherwise the first prefab is spawned once per spot, each 0.1 seconds after the
                // last: with 3 spots they appear at 0.1, 0.2 and 0.3 seconds.
                var prefabPot = item.prefabs[0];
                var timediff = 0f;
                foreach (var spot in GrowSetup.spots)
                {
                    timediff += 0.1f;
                    SchedulerBase.Schedule(timediff, () =>
                    {
                        var child = Instantiate(prefabPot.prefab, Vector3.zero, Quaternion.identity, transform).GetCachedComponent<ComponentChild>();
                        childComponents.Add(child);
                        child.Place(spot.transform);
                        if (IsBroken)
                        {
                            child.OnBroke();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; empty here and called once during setup.
        /// </summary>
        public virtual void Reconfigure()
        {
        }

        public override void OnDespawned()
        {      
            // Clears the water fields only while this data is still the registered source, so a
            // different water component registered since then is left alone.
            if (itemData.GetItem<ComponentItem>().function == ComponentItem.Function.Water && GrowSetup != null && GrowSetup.WaterComponent == Data)
            {
                GrowSetup.WaterComponent = null;
                GrowSetup.WaterCapacity = 0;
                GrowSetup.WaterRemaining = 0;
            }
            base.OnDespawned();
        }
    }
}
