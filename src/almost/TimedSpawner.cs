/*
 * Spawns prefabs at free registered locations on a randomised timer. Awake only subscribes to
 * events; nothing starts until "OnGameReady" or "OnLevelUp" calls Initialize and CanActivate
 * allows it. Once active, StartEvent loads the last spawn time saved under "SP" and managerID,
 * broadcasts "GetSpawnLocations", and starts SpawnRoutine. The routine polls every
 * spawnFrequency.x seconds and runs a batch when nothing is alive, or when the live count is under
 * the cap and enough time has passed. SpawnedItemCount rises in SetupObjectLogic and falls only in
 * OnObjectDone, so the cap holds only if completion is reported once per object.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class TimedSpawner : MonoBehaviour
    {
        /// <summary>
        /// This is the second half of the save key, so each spawner with a distinct managerID keeps
        /// its own last-spawn time.
        /// </summary>
        public string managerID;
        public List<GameObject> prefabs;
        public SpawnPool pool;
        /// <summary>
        /// x is both the shortest random interval and the routine's polling period; y is the
        /// exclusive upper bound of the random interval.
        /// </summary>
        public Vector2Int spawnFrequency;
        /// <summary>
        /// x is the number of objects per batch; y is the live count below which a new batch may
        /// start.
        /// </summary>
        public Vector2Int spawnQuantity;
        /// <summary>
        /// IDs of the locations this spawner accepts. The default one-element array holds 0, so
        /// until it is configured only locations with ID 0 are taken.
        /// </summary>
        public int[] spawnLocationID=new int[1];
        protected bool IsInitialized { get; set; }
        private List<RandomSpawnLocation> spawnLocations = new List<RandomSpawnLocation>();
        private List<RandomSpawnLocation> emptyLoc = new List<RandomSpawnLocation>();
        /// <summary>
        /// Holds -1 until StartEvent overwrites it with the saved value or the default of 0.
        /// </summary>
        private float _LastSpawned=-1;
        
        private float LastSpawned
        {
            get
            {
                return _LastSpawned;
            }
            set
            {
                _LastSpawned = value;
            }
        }
        protected int SpawnedItemCount { get; set; }

        private bool justSpawned;
        protected virtual void Awake()
        {
            EventHandler.RegisterEvent("OnGameReady", Initialize);
            // A level-up retries initialisation, so a spawner whose CanActivate was false at game
            // start can begin later; IsInitialized keeps it from starting twice.
            EventHandler.RegisterEvent<int>("OnLevelUp", OnLevelUp);
            EventHandler.RegisterEvent<RandomSpawnLocation>("RegisterSpawnLocation", RegisterSpawnLocation);
            EventHandler.RegisterEvent<RandomSpawnLocation>("UnregisterSpawnLocation", UnregisterSpawnLocation);
        }
        private void Start()
        {
        }

        private void OnLevelUp(int level)
        {
            Initialize();
        }

        #region Intialization
        /// <summary>
        /// Start the events.
        /// </summary>
        private void Initialize()
        {
            // Both a false CanActivate and a disabled component leave IsInitialized false, so a
            // later "OnGameReady" or "OnLevelUp" can try again.
            if (!CanActivate || !enabled)
                return;
            else if (IsInitialized)
                return;
            IsInitialized = true;
            // Saving is subscribed only once the spawner is active, so an inactive spawner never
            // overwrites its stored time.
            EventHandler.RegisterEvent("OnSave", OnSave);
            StartEvent();
        }

        public virtual bool CanActivate
        {
            get
            {
                return true;
            }
        }

        protected virtual void StartEvent()
        {
            _LastSpawned = ASS.Load<float>("SP", managerID, 0f);
            // Locations arrive through RegisterSpawnLocation, which is subscribed in Awake, so any
            // location that answers this broadcast is filtered by spawnLocationID.
            GetSpawnLocations();
            StartCoroutine("SpawnRoutine");
        }
        #endregion Intialization

        #region Save
       
        protected virtual void OnSave()
        {
            ASS.Save("SP", managerID, _LastSpawned);
        }
        #endregion
        #region Spawn

        private IEnumerator SpawnRoutine()
        {
			// The count restarts at zero whenever the routine starts, and the first pass always
			// spawns because of the zero-count branch.
			SpawnedItemCount = 0;
			while (true)
			{
				justSpawned = false;
				// The int overload of Random.Range is used, so a fresh threshold is drawn on every
				// pass. Example: with spawnFrequency (10, 30), the threshold is 10 to 29, and a
				// pass 15 seconds after the last batch spawns only if the draw is below 15.
				if (SpawnedItemCount == 0 || 
                    (SpawnedItemCount < spawnQuantity.y && 
                     Singleton<TM>.Instance.Time - LastSpawned > Random.Range(spawnFrequency.x, spawnFrequency.y)))
				{
					// The cap is checked only before the batch, so the batch can overshoot it:
					// with a cap of 5, 4 alive and a batch of 3, up to 7 can exist.
					for (var i = 0; i < spawnQuantity.x; i++)
					{
                        SpawnRandom();
                        // The flag is set even when SpawnRandom finds no free location, so
                        // OnJustSpawned means a batch was attempted, not that an object appeared.
                        justSpawned = true;
					}

                    // The time is stamped after every batch, including one that found no free
                    // location, so the interval restarts either way.
                    LastSpawned = Singleton<TM>.Instance.Time;
				}

				if (justSpawned)
				{
                    OnJustSpawned();
				}
				// A spawnFrequency.x of 0 makes the routine run every frame.
				yield return new WaitForSeconds(spawnFrequency.x);
			}
        }


        protected virtual void OnJustSpawned()
        {
        }

        protected virtual GameObject SpawnRandom()
        {
            var location = GetRandomLocation();
            if (location != null)
            {
                // The int Random.Range makes every index from 0 to Count-1 possible.
                var prefab = prefabs[Random.Range(0, prefabs.Count)];
                GameObject go;
                // With a pool assigned, the prefab is spawned from the pool; otherwise a plain
                // instance is created.
                if (pool != null)
                {
                    go = pool.Spawn(prefab).gameObject;
                }
                else
                {
                    go = Instantiate(prefab);
                }

                if (go != null)
                {
                    SetupObjectLogic(go, location);
                }

                return go;
            }

            return null;
        }

        public virtual void SetupObjectLogic(GameObject go, RandomSpawnLocation location = null)
        {
            // The count rises for objects passed in from outside too, since this method is public
            // and virtual.
            SpawnedItemCount++;
            // An existing SpawnedObjectBase on the prefab is reused; otherwise one is added, so
            // every spawned object can be given this spawner and its location.
            var sb = go.GetComponent<SpawnedObjectBase>();
            if (!sb)
            {
                sb = go.AddComponent<SpawnedObjectBase>();
            }
            sb.Setup(this,location);
            // Spawned objects are parented under the spawner.
            go.transform.SetParent(transform);
        }

        public virtual void OnObjectDone(SpawnedObjectBase spb)
        {
            // The counterpart of the increment in SetupObjectLogic; each object must report here
            // once for the cap in SpawnRoutine to stay accurate.
            SpawnedItemCount--;
        }
        #endregion

        #region Locations

        private void GetSpawnLocations()
        {
            EventHandler.ExecuteEvent<TimedSpawner>("GetSpawnLocations",this);
        }
        
        public void RegisterSpawnLocation(RandomSpawnLocation spawnLocation)
        {
            for (var i = 0; i < spawnLocationID.Length; i++)
            {
                // A location is added once even if its ID appears several times in
                // spawnLocationID, because of the Contains check.
                if (spawnLocationID[i] == spawnLocation.ID && !spawnLocations.Contains(spawnLocation))
                {
                    spawnLocations.Add(spawnLocation);
                }
            }
        }

        public void UnregisterSpawnLocation(RandomSpawnLocation spawnLocation)
        {
            if (spawnLocations.Contains(spawnLocation))
            {
                spawnLocations.Remove(spawnLocation);
            }
        }

        private RandomSpawnLocation GetRandomLocation()
        {
            UpdateEmptyLocations();
            if (emptyLoc.Count > 0)
            {
                return emptyLoc[UnityEngine.Random.Range(0, emptyLoc.Count)];
            }
            return null;
        }

        private void UpdateEmptyLocations()
        {
            // The free list is rebuilt from IsTaken on every pick, so a location taken or freed
            // since the last pick is seen at once.
            emptyLoc.Clear();
            for (int i = 0; i < spawnLocations.Count; i++)
            {
                if (!spawnLocations[i].IsTaken)
                {
                    emptyLoc.Add(spawnLocations[i]);
                }
            }
        }
        #endregion
        private void OnDestroy()
        {
            // All five subscriptions are removed, including "OnSave", which exists only if
            // Initialize got that far.
            EventHandler.UnregisterEvent("OnGameReady", Initialize);
            EventHandler.UnregisterEvent<RandomSpawnLocation>("RegisterSpawnLocation", RegisterSpawnLocation);
            EventHandler.UnregisterEvent<RandomSpawnLocation>("UnregisterSpawnLocation", UnregisterSpawnLocation);
            EventHandler.UnregisterEvent("OnSave", OnSave);
            EventHandler.UnregisterEvent<int>("OnLevelUp", OnLevelUp);
        }
    }
}
