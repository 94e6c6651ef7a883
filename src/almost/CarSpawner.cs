/*
 * Manages pooled traffic. At Start it creates one pool per car prefab and places CarSpawnpoint
 * objects at even spacing along each plain road waypoint. Spawnpoints raise "SpawnCar" and despawn
 * helpers raise "DespawnCar", and both are handled here while the component is enabled. A spawn
 * request is dropped if the car limit is exceeded, quality is too low or the spot is occupied.
 * Otherwise the car spawns at once during the one-second preload, and afterwards only where the
 * player is unlikely to see it appear. activeCars and carCount track live cars for the limit.
 */
using PathologicalGames;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Random = UnityEngine.Random;

namespace almost {
    public class CarSpawner : Singleton<CarSpawner>
    {
        public SpawnPool pool;
        public string playerTag = "Player";
        /// <summary>
        /// Static so that CarWaypoint.GetNextWaypoint can read it; it is true for one second after
        /// Awake.
        /// </summary>
        public static bool preload = false;
        public LayerMask overlapLayers;
        public LayerMask spawnCheckLayers;
        public GameObject player;
        public Camera camera;

        public List<CarWaypoint> waypoints = new List<CarWaypoint>();
        private List<Transform> activeCars = new List<Transform>();

        public int maxCarCount;
        /// <summary>
        /// Mirrors activeCars.Count and is updated on each spawn and despawn.
        /// </summary>
        public int carCount;

        public GameObject[] prefabs;
        public Transform spawnPointParent;
        public Setting quality;

        /// <summary>
        /// Looks up the tagged player on first use and caches it.
        /// </summary>
        private GameObject Player {
            get {
                if (player == null)
                {
                    player = GameObject.FindGameObjectWithTag(playerTag);
                }

                return player;
            }
        }

        private Camera MyCamera {
            get {
                if (camera == null)
                {
                    camera = Camera.main;
                }

                return camera;
            }
        }

        void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject>("DespawnCar", DespawnCar);
            EventHandler.RegisterEvent<CarSpawnpoint>("SpawnCar", SpawnCar);
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject>("DespawnCar", DespawnCar);
            EventHandler.UnregisterEvent<CarSpawnpoint>("SpawnCar", SpawnCar);
        }

        void Awake()
        {
            preload = true;
            // Invoke calls EndPreload by name after one second, which clears the flag.
            Invoke("EndPreload", 1.0f);
        }

        void EndPreload()
        {
            preload = false;
        }

        public void RegisterWaypoint(CarWaypoint waypoint)
        {
            if (!waypoints.Contains(waypoint))
                waypoints.Add(waypoint);
        }

        public void UnregisterWaypoint(CarWaypoint waypoint)
        {
            if (waypoints.Contains(waypoint))
                waypoints.Remove(waypoint);
        }

        void Start()
        {
            CreateCarPool();

            // Link and intersection waypoints get no spawners.
            foreach (CarWaypoint waypoint in waypoints.FindAll(w => w.isLink == false && w.isIntersection == false).ToList())
            {
                if (waypoint.connectedWaypoints.Count >= 1)
                {
                    float distance = Vector3.Distance(waypoint.transform.position, waypoint.connectedWaypoints[0].transform.position);
                    
                    // A segment shorter than one spacing gets no spawner.
                    if (distance < waypoint.spawnerSpacing)
                        continue;

                    // Example: distance 35 and spacing 10 give 3 spawners.
                    int numberOfSpawners = Mathf.FloorToInt(distance / waypoint.spawnerSpacing);

                    for (int i = 0; i < numberOfSpawners; i++)
                    {
                        // Positions run along the waypoint's own forward axis, at (i + 1) times
                        // the spacing, so with spacing 10 they sit at 10, 20 and 30 units ahead.
                        Vector3 spawnPosition = waypoint.transform.position + waypoint.transform.forward * waypoint.spawnerSpacing + waypoint.transform.forward * i * waypoint.spawnerSpacing;

                        CreateSpawner(waypoint, spawnPosition);
                    }
                }
            } 
        }

        private void CreateCarPool()
        {
            foreach (GameObject prefab in prefabs)
            {
                PrefabPool puddlePool = new PrefabPool(prefab.transform);
                // Each prefab pool preloads two instances.
                puddlePool.preloadAmount = 2;

                pool.CreatePrefabPool(puddlePool);
            }
        }

        private void CreateSpawner(CarWaypoint waypoint, Vector3 position)
        {
            GameObject obj = new GameObject("CarSpawner");
            obj.transform.parent = spawnPointParent;
            obj.transform.position = position;
            obj.transform.rotation = waypoint.transform.rotation;

            CarSpawnpoint carSpawnpoint = obj.AddComponent<CarSpawnpoint>();
            // The spawnpoint receives a trigger sphere of radius 3.
            carSpawnpoint.Setup(waypoint, 3);
        }

        public void SpawnCar(CarSpawnpoint spawnpoint)
        {
            // The test is strictly greater-than, so with maxCarCount 10 a request at carCount 10
            // still passes and the count can reach 11.
            if (carCount > maxCarCount || quality.Index < 1)
            {
                return;
            }

            Vector3 position = spawnpoint.transform.position + Vector3.up*1.5f;

            // Any collider on overlapLayers within 5 units of a point 1.5 units above the
            // spawnpoint cancels the spawn.
            if (Physics.OverlapSphere(position, 5, overlapLayers).Length != 0)
            {
                return;
            }

            if (preload)
            {
                SpawnRandomCar(spawnpoint);
            }
            else
            {
                float distance = Vector3.Distance(position, Player.transform.position);
                
                // Beyond 100 units a car spawns whether or not it is visible.
                if (distance > 100f)
                {
                    SpawnRandomCar(spawnpoint);
                }
                else
                {
                    bool isInView = VisibilityHelper.IsInView(MyCamera, position);
                    bool isBlocked = VisibilityHelper.IsViewBlocked(position, Player.gameObject, Vector3.up * 1.5f, spawnCheckLayers);

                    // && binds tighter than ||: spawn if the point is on screen but occluded and
                    // over 50 units away, or off screen and over 35 units away. A point 40 units
                    // away spawns only when off screen.
                    if (isInView && isBlocked && distance > 50f || !isInView && distance > 35f)
                    {
                        SpawnRandomCar(spawnpoint);
                    }
                }
            }
        }

        public void SpawnRandomCar(CarSpawnpoint spawnpoint)
        {
            // The integer Random.Range excludes its upper bound, so the index is always valid when
            // prefabs is not empty.
            GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];

            // The car is lifted 0.2 units and parented under this spawner.
            Transform car = pool.Spawn(prefab, spawnpoint.transform.position + Vector3.up * 0.2f, spawnpoint.transform.rotation, transform);
            // The car's path starts at the waypoint after the spawnpoint's parent, not at the
            // parent itself.
            car.GetComponent<CarPath>().SetWaypoint(spawnpoint.parentWaypoint.GetNextWaypoint());

            // The pool may hand back a reused transform, and the Contains check keeps it from
            // being listed twice.
            if (!activeCars.Contains(car))
            {
                activeCars.Add(car);
                carCount = activeCars.Count;
            }
        }

        public void DespawnCar(GameObject car)
        {
            // The car is returned to the pool even when it is not in activeCars.
            pool.Despawn(car.transform);

            if (activeCars.Contains(car.transform))
            {
                activeCars.Remove(car.transform);
                carCount = activeCars.Count;
            }
        }
    }
}
