/*
 * A spawner tied to a mission. It starts its event when relatedMission becomes active and stops
 * its coroutines when that mission goes inactive. Objects are placed by raycasting down onto
 * layerMask surfaces from random points in a box. Finishing one adds a random entry from bongs to
 * the player's inventory, shows a hint, plays sounds, shows presentFX for 3 seconds and despawns
 * the object.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;


namespace almost
{
    public class TaskPresentSpawner : TimedSpawner
    {
        public Mission relatedMission;
        public BoxCollider spawnArea;
        public LayerMask layerMask;
        public BI[] bongs;

        /// <summary>
        /// Uses the same gate as the other December-style spawners: a month and day window on the
        /// local clock, Level above 4 and Difficulty's integer value above 0.
        /// </summary>
        public override bool CanActivate
        {
            get
            {
                if (System.DateTime.Now.Month == 12)
                {
                    if (System.DateTime.Now.Day >= 14)
                    {
                        if (System.DateTime.Now.Day <= 31 && Singleton<Main>.Instance.Level > 4)
                        {
                            return (int)Singleton<GameSettingManager>.Instance.Difficulty > 0;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Overrides the base Awake without calling it and only subscribes to mission activity.
        /// </summary>
        protected override void Awake()
        {
            EventHandler.RegisterEvent<Mission, bool>("OnMissionActive", OnMissionActive);
        }

        void OnMissionActive(Mission mission, bool isActive)
        {
            // A destroyed spawner compares equal to null under Unity's object rules; the handler
            // then unsubscribes itself instead of running.
            if (this == null)
            {
                EventHandler.UnregisterEvent<Mission, bool>("OnMissionActive", OnMissionActive);
                return;
            }

            if (isActive)
            {
                if (mission == relatedMission)
                {
                    // StartEvent runs here only while IsInitialized is false.
                    if (!IsInitialized)
                    {
                        Debug.LogError("Task spawner " + this.name);
                        StartEvent();
                    }
                }
            }
            else
            {
                if (mission == relatedMission)
                {
                    StopAllCoroutines();
                }
            }
        }


        public override void OnObjectDone(SpawnedObjectBase sob)
        {
            base.OnObjectDone(sob);

            MasterAudio.PlaySound3DAtTransformAndForget("pickup", sob.transform);
            MasterAudio.PlaySound3DAtTransformAndForget("present", sob.transform);

            var playerInv = Singleton<Main>.Instance.Player.GetCachedComponent<PlayerInventory>();
            var bong = bongs[UnityEngine.Random.Range(0, bongs.Length)];
  
            int itemAmount = 1;
            playerInv.ActiveInventory.Add(bong, 100, itemAmount);
            EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData { instant = true, message = "STOLE A " + bong.ItemName, timeShown = 2f });

            pool.Despawn(pool.Spawn("presentFX", sob.transform.position, sob.transform.rotation), 3f);
            pool.Despawn(sob.transform);
        }

        protected override GameObject SpawnRandom()
        {

            var randomPrefab = prefabs[UnityEngine.Random.Range(0, prefabs.Count)];
            GameObject go = null;
            if (pool != null)
            {
                go = pool.Spawn(randomPrefab).gameObject;
            }
            else
            {
                go = Instantiate(randomPrefab);
            }

            RaycastHit hitInfo = GetRandomPointInsideCollider(spawnArea);

            if (go != null)
            {
                SetupObjectLogic(go);
            }

            go.transform.position =  hitInfo.point;

            // The x and z Euler angles come from the hit normal's components, and y is a random
            // yaw from 0 to 359.
            Vector3 spawnRotation = new Vector3(hitInfo.normal.x, Random.Range(0, 360), hitInfo.normal.z);
            go.transform.rotation = Quaternion.Euler(spawnRotation);


            return go;
        }

        /// <summary>
        /// Samples a local point in the box, lifts its world position by 10 and casts a ray 50
        /// units down against layerMask, ignoring triggers. Example: a sample 4 units above the
        /// ground starts the ray 14 units above it, which is within reach. On a miss, it recurses
        /// with a new sample, so the box must lie over a layerMask surface.
        /// </summary>
        public RaycastHit GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );


            if(Physics.Raycast(boxCollider.transform.TransformPoint(point) + Vector3.up * 10, Vector3.down * 1, out RaycastHit hitInfo, 50, layerMask, QueryTriggerInteraction.Ignore))
            {
                return hitInfo;
            }

            return GetRandomPointInsideCollider(boxCollider);

        }

    }

}
