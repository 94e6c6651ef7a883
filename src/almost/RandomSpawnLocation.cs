/*
 * Marks a point where a TimedSpawner may place an object. It announces itself through the global
 * RegisterSpawnLocation and UnregisterSpawnLocation events when enabled and disabled. It also
 * answers a GetSpawnLocations request by registering directly with the spawner that sent it.
 */
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
    public class RandomSpawnLocation : MonoBehaviour
    {
        public int ID;
        /// <summary>
        /// Set by SpawnedObjectBase.Setup and cleared again in its OnDone.
        /// </summary>
        public bool IsTaken { get; set; }

        void Awake()
        {
            EventHandler.RegisterEvent<TimedSpawner>("GetSpawnLocations", GetSpawnLocations);
        }
        private void OnEnable()
        {
            EventHandler.ExecuteEvent<RandomSpawnLocation>("RegisterSpawnLocation", this);
        }

        private void OnDisable()
        {
            EventHandler.ExecuteEvent<RandomSpawnLocation>("UnregisterSpawnLocation", this);
        }

        void GetSpawnLocations(TimedSpawner manager)
        {
            manager.RegisterSpawnLocation(this);
        }

        void OnDestroy()
        {
            EventHandler.UnregisterEvent<TimedSpawner>("GetSpawnLocations", GetSpawnLocations);
        }

        public virtual void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, 0.1f);
        }
    }
}
