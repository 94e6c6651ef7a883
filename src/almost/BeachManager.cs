/*
 * Tracks customers standing inside a beach trigger volume and decides whether a roaming customer
 * should head there. Start subscribes to the NPC despawn event and to weather changes, and copies
 * the inspector probability list into a dictionary keyed by group type. Trigger enter and exit,
 * plus the despawn handler, keep the npcs list and each customer's atTheBeach flag in step. IsOpen
 * combines that list's size with the open flag, night and rain.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;

namespace almost {
    public class BeachManager : MonoBehaviour
    {
        /// <summary>
        /// Read only once, in Start, so edits made after Start do not change ShouldGoToBeach.
        /// </summary>
        public List<GroupProbability> probabilities = new List<GroupProbability>();
        public Dictionary<NPCGroup.GroupType, int> probDic = new Dictionary<NPCGroup.GroupType, int>();

        public bool beachOpen;
        public int capacity;

        private List<NPC> npcs = new List<NPC>();
        /// <summary>
        /// Written only by WeatherChanged, so it stays false until the first weather change event.
        /// </summary>
        private bool isRainny = false;

        void Start()
        {
            EventHandler.RegisterEvent<NPC>("OnNPCDespawned", OnDespawned);

            EnviroSkyMgr.instance.OnWeatherChanged += delegate {
                WeatherChanged();
            };

            for (int i = 0; i < probabilities.Count; i++)
            {
                // Dictionary.Add throws ArgumentException if two entries share a groupType.
                probDic.Add(probabilities[i].groupType, probabilities[i].probability);
            }
        }

        public bool IsOpen {
            get {
                // All four must hold: the flag is set, it is not night, there are fewer occupants
                // than capacity (with capacity 5, a fifth customer inside closes it), and it is
                // not rainy.
                return beachOpen && EnviroSky.instance.isNight == false && npcs.Count < capacity && isRainny == false;
            }
        }

        public bool ShouldGoToBeach(NPCCustomer customer)
        {
            if (customer == null)
                return false;

            // && binds tighter than ||, so this rejects an unfinished customer bound for the shop
            // and any customer already going to the store.
            if (!customer.isFinished && customer.IsGoToShop || customer.state == NPCCustomer.State.GoingToStore)
                return false;

            int prob = 0;
            // An unlisted group type leaves prob at 0, so the roll below always fails.
            probDic.TryGetValue(customer.Group.groupType, out prob);

            // A finished customer with a successful purchase gets double the chance, for example
            // 30 becomes 60.
            if (customer.isFinished && customer.purchaseData != null && customer.purchaseData.failed == false)
                prob *= 2;

            // The integer Random.Range excludes its upper bound and returns 0 to 99, so prob 60
            // succeeds 60% of the time and any prob of 100 or more always succeeds.
            return Random.Range(0, 100) < prob;
        }

        private void WeatherChanged()
        {
            EnviroWeatherPrefab wp = EnviroSky.instance.Weather.currentActiveWeatherPrefab;

            // Matching is by substring of the preset name, so any preset whose name contains one
            // of these words counts as bad weather.
            isRainny = wp.weatherPreset.Name.Contains("Rain") || wp.weatherPreset.Name.Contains("Fog") || wp.weatherPreset.Name.Contains("Storm");
        }

        private void OnTriggerEnter(Collider other)
        {
            NPCCustomer customer = other.gameObject.GetCachedParentComponent<NPCCustomer>();

            if (customer != null)
            {
                // The guard keeps a customer from being counted twice when several of its
                // colliders enter.
                if (npcs.Contains(customer) == false)
                    npcs.Add(customer);
                
                customer.atTheBeach = true;
            }
        }

        void OnTriggerExit(Collider other)
        {
            NPCCustomer customer = other.gameObject.GetCachedParentComponent<NPCCustomer>();

            if (customer != null)
            {
                if (npcs.Contains(customer))
                    npcs.Remove(customer);

                customer.atTheBeach = false;
            }
        }

        /// <summary>
        /// Drops a despawned customer from the count so it does not keep holding capacity.
        /// </summary>
        private void OnDespawned(NPC npc)
        {
            if (npcs.Contains(npc))
            {
                npcs.Remove(npc);
                ((NPCCustomer)npc).atTheBeach = false;
            }
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<NPC>("OnNPCDespawned", OnDespawned);
        }
    }

    [System.Serializable]
    public class GroupProbability
    {
        public NPCGroup.GroupType groupType;
        public int probability = 0;
    }
}
