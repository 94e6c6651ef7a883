/*
 * Runs a timed spawn event that puts pooled objects at random points inside a box collider and
 * rewards the player when one of them is finished. TimedSpawner drives the flow. CanActivate
 * decides whether the event may run, and StartEvent enables the mission list. SpawnRandom places
 * each new object, and OnJustSpawned shows the ships and resyncs the water objects. OnObjectDone
 * adds a random entry from bongs to the player's inventory, shows a hint, plays sounds and returns
 * the object to the pool.
 */
using DarkTonic.MasterAudio;
using NWH.DWP2.WaterObjects;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;

namespace almost
{
    public class CargoSpawner : TimedSpawner
    {
        public BoxCollider spawnArea;
 
        public MissionList missionList;
        public BI[] bongs;

        public GameObject[] shit;
        public GameObject ships;

        /// <summary>
        /// Returns true only inside the month and day window tested below, and only when Level is
        /// above 4 and Difficulty's integer value is above 0. The local system clock is read on
        /// every access.
        /// </summary>
        public override bool CanActivate
        {
            get
            {
                if (System.DateTime.Now.Month == 11)
                {
                    if (System.DateTime.Now.Day >= 20)
                    {
                        if (System.DateTime.Now.Day <= 30 && Singleton<Main>.Instance.Level > 4)
                        {
                            return (int)Singleton<GameSettingManager>.Instance.Difficulty > 0;
                        }
                    }
                }

                return false;
            }
        }

        public override void OnObjectDone(SpawnedObjectBase sob)
        {
            base.OnObjectDone(sob);

            var playerInv = Singleton<Main>.Instance.Player.GetCachedComponent<PlayerInventory>();
            // The int overload of Random.Range excludes its maximum, so any index from 0 to
            // bongs.Length - 1 can be picked. This means bongs needs at least one entry.
            var bong = bongs[UnityEngine.Random.Range(0, bongs.Length)];

            int itemAmount = 1;
            playerInv.ActiveInventory.Add(bong, 100, itemAmount);
            EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData { instant = true, message = "PICKED UP A " + bong.ItemName, timeShown = 2f });

            MasterAudio.PlaySound3DAtTransformAndForget("waterSplash", sob.transform);
            MasterAudio.PlaySound3DAtTransformAndForget("crateHit", sob.transform);
            MasterAudio.PlaySound3DAtTransformAndForget("pickup", sob.transform);
            pool.Despawn(sob.transform);
        }

        protected override void StartEvent()
        {
            base.StartEvent();
            // missionList is optional here: both StartEvent and OnSave skip it when it is unset.
            if(missionList)
            {
                missionList.enabled = true;
                missionList.OnLoaded(Singleton<MI>.Instance.shops[1]);
            }

        }

        protected override void OnSave()
        {
            base.OnSave();
            if (missionList)
            {
                missionList.OnSave();
            }

        }

        protected override GameObject SpawnRandom()
        {

            var randomPrefab = prefabs[UnityEngine.Random.Range(0, prefabs.Count)];
            GameObject go = pool.Spawn(randomPrefab).gameObject;

            Vector3 position = GetRandomPointInsideCollider(spawnArea);

            if (go != null)
            {
                SetupObjectLogic(go);
            }

            go.transform.position = position;


            return go;
        }

        protected override void OnJustSpawned()
        {
            base.OnJustSpawned();
            ships.SetActive(true);
            // This call comes right after the ships are activated, so the manager's synchronize
            // pass sees them active.
            WaterObjectManager.Instance.Synchronize();

            // The horn plays once, 5 seconds after spawning, at the spawn area's transform.
            SchedulerBase.Schedule(5, () =>
            {
  
                MasterAudio.PlaySound3DAtTransformAndForget("boatHorn", spawnArea.transform);
                
            });

        }

        /// <summary>
        /// Draws each axis uniformly within half the box size in local space, then converts the
        /// point to world space with the collider's transform. Example: size (4,2,6) gives extents
        /// (2,1,3), so x falls in -2..2, y in -1..1 and z in -3..3. The collider's center is not
        /// added.
        /// </summary>
        public Vector3 GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );

            return boxCollider.transform.TransformPoint(point);

        }
    }
}
