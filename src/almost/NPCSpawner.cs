/*
 * Decides whether and where NPCs appear and caps how many there are. SpawnNPC tests a waypoint
 * against distance to the player and visibility. SpawnRandomNPC then asks NPCPoolManager for a
 * pool, takes an NPC from it, assigns its NPCData and tracks it in spawned, and DespawnNPC
 * reverses this. The GetSpawnPosition overloads scan active waypoints for a hidden or distant spot
 * and serve the NPC events. MaxNPCs follows average FPS within the tier that the quality setting
 * picks, and while preload is set every usable waypoint spawns without checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Tayx.Graphy;
using Tayx.Graphy.Utils;
using Opsive.Shared.Events;

namespace almost
{
    public class NPCSpawner : Singleton<NPCSpawner>
    {
        public LayerMask spawnCheckLayers;
        public string playerTag = "Player";
        public GameObject player;
        /// <summary>
        /// new hides the camera member inherited from Unity's Component.
        /// </summary>
        public new Camera camera;

        /// <summary>
        /// Holds only NPCs spawned through SpawnRandomNPC. Event NPCs taken straight from a pool
        /// are not counted, so SpawnedNPCCount excludes them.
        /// </summary>
        private List<NPC> spawned = new List<NPC>();

        public int SpawnedNPCCount
        {
            get
            {
                return spawned.Count;
            }
        }

        /// <summary>
        /// Cleared one second after Start by EndPreload.
        /// </summary>
        public bool preload;

        private GameObject Player
        {
            get
            {
                if (player == null)
                {
                    player = GameObject.FindGameObjectWithTag(playerTag);
                }
                return player;
            }
        }

        private Camera MyCamera
        {
            get
            {
                if (camera == null)
                {
                    camera = Camera.main;
                }
                return camera;
            }
        }

        public Setting qualitySetting;
        public MaxNPCCount currentNPCLevel;

        public List<MaxNPCCount> npcLevels = new List<MaxNPCCount>();

        public GraphyManager fpsManager;

        public int MaxNPCs
        {
            get
            {
                // Below the tier's fps the cap is range.x. Above it, the fraction of the way from
                // that fps to 80 sets the position between range.x and range.y. Example: tier fps
                // 30, range (20, 60) and average 55 give 25 / 50 = 0.5, so the cap is 40; at 80 or
                // more Mathf.Lerp clamps the cap to 60. Reading this property also stores the
                // result in rollingMax.
                float fps = G_Singleton<GraphyManager>.Instance.AverageFPS;
                if (fps < currentNPCLevel.fps)
                {
                    rollingMax = (int)currentNPCLevel.range.x;
                }
                else
                {
                    float fpsRange = 80f - currentNPCLevel.fps;
                    float fpsMax = fps - currentNPCLevel.fps;

                    rollingMax = (int)Mathf.Lerp(currentNPCLevel.range.x, currentNPCLevel.range.y, fpsMax / fpsRange);
                }

                return rollingMax;
            }
        }

        public int rollingMax;

        private void OnEnable()
        {
            // OnEnable runs before Start, so this last tier holds until Start applies
            // qualitySetting.
            currentNPCLevel = npcLevels[npcLevels.Count - 1];
            EventHandler.RegisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        private void OnSettingChanged(Setting setting)
        {
            if (setting.settingType == Setting.Type.Quality)
            {
                // Tiers are chosen by list index, not by their quality field. An index past the
                // end uses the last tier, so with three tiers index 5 gets tier 2.
                if (setting.Index < npcLevels.Count)
                {
                    currentNPCLevel = npcLevels[setting.Index];
                }
                else
                {
                    currentNPCLevel = npcLevels[npcLevels.Count - 1];
                }
            }
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Setting>("OnSettingChanged", OnSettingChanged);
        }

        private void Start()
        {
            Invoke("EndPreload", 1f);
            UnityEngine.AI.NavMesh.pathfindingIterationsPerFrame = 1600;
            UnityEngine.AI.NavMesh.avoidancePredictionTime = 10;
            // Changes the tier only when qualitySetting is of type Quality.
            OnSettingChanged(qualitySetting);
        }

        void EndPreload()
        {
            preload = false;
        }

        public bool SpawnNPC(Waypoint waypoint)
        {
            // The check point is 1.5 units above the waypoint, while SpawnRandomNPC places the NPC
            // 0.01 above it.
            Vector3 waypointPosition = waypoint.transform.position + Vector3.up * 1.5f;

            if (waypoint.waypointOnly)
            {
                return false;
            }
            else if (preload)
            {
                // true means a spawn was attempted; SpawnRandomNPC can still decline because of
                // the cap or a missing pool.
                Singleton<NPCSpawner>.Instance.SpawnRandomNPC(waypoint);
                return true;
            }
            else
            {
                float distanceToPlayer = Vector3.Distance(waypointPosition, Player.transform.position);

                bool inView = VisibilityHelper.IsInView(MyCamera, waypointPosition);

                // A spawn happens when line of sight is blocked beyond 25 units, when the point is
                // off camera beyond 15 units, or beyond 100 units regardless. Example: 20 units
                // away, on camera and behind a wall fails, while 20 units away and off camera
                // passes.
                if ((VisibilityHelper.IsViewBlocked(waypointPosition, Player.gameObject, Vector3.up * 1.5f, spawnCheckLayers) && distanceToPlayer > 25f) || (!inView && distanceToPlayer > 15f))
                {
                    Singleton<NPCSpawner>.Instance.SpawnRandomNPC(waypoint);
                    return true;
                }
                else if (distanceToPlayer > 100f)
                {
                    Singleton<NPCSpawner>.Instance.SpawnRandomNPC(waypoint);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the first active, spawnable waypoint within maxDistance of the player that
        /// passes the check. If none passes, it returns the last candidate examined, or
        /// Vector3.zero when no waypoint is in range.
        /// </summary>
        public Vector3 GetSpawnPosition(float maxDistance)
        {
            Vector3 spawnPosition = Vector3.zero;
            List<Waypoint> waypoints = Singleton<WaypointManager>.Instance.ActiveWaypoints;
            for (int i = 0; i < waypoints.Count; i++)
            {
                Waypoint waypoint = waypoints[i];
                if (!waypoint.waypointOnly && Vector3.Distance(Player.transform.position, waypoint.transform.position) <= maxDistance)
                {
                    spawnPosition = waypoint.transform.position + Vector3.up * 1.5f;
                    float distanceToPlayer = Vector3.Distance(spawnPosition, Player.transform.position);

                    bool inView = VisibilityHelper.IsInView(MyCamera, spawnPosition);

                    // && binds tighter than ||, so the 15-unit limit applies only to
                    // spawnPointOnly waypoints; all others need more than 35 units.
                    if ((VisibilityHelper.IsViewBlocked(spawnPosition, Player.gameObject, Vector3.up * 1.5f, spawnCheckLayers) && (distanceToPlayer > 35f || waypoint.spawnPointOnly && distanceToPlayer > 15f)) || (!inView && (distanceToPlayer > 35f || waypoint.spawnPointOnly && distanceToPlayer > 15f)))
                    {
                        return spawnPosition;
                    }
                    else if (distanceToPlayer > 100f)
                    {
                        return spawnPosition;
                    }
                }
            }
            return spawnPosition;
        }

        /// <summary>
        /// Measures range from fromPosition rather than from the player, also accepts waypointOnly
        /// waypoints and uses SpawnNPC's 25 and 15 unit limits; the same fallback applies.
        /// </summary>
        public Vector3 GetSpawnPosition(Vector3 fromPosition, float maxDistance)
        {
            Vector3 spawnPosition = Vector3.zero;
            List<Waypoint> waypoints = Singleton<WaypointManager>.Instance.ActiveWaypoints;
            for (int i = 0; i < waypoints.Count; i++)
            {
                Waypoint waypoint = waypoints[i];
                if (Vector3.Distance(fromPosition, waypoint.transform.position) <= maxDistance)
                {
                    spawnPosition = waypoint.transform.position + Vector3.up * 1.5f;
                    float distanceToPlayer = Vector3.Distance(spawnPosition, Player.transform.position);

                    bool inView = VisibilityHelper.IsInView(MyCamera, spawnPosition);

                    if ((VisibilityHelper.IsViewBlocked(spawnPosition, Player.gameObject, Vector3.up * 1.5f, spawnCheckLayers) && distanceToPlayer > 25f) || (!inView && distanceToPlayer > 15f))
                    {
                        return spawnPosition;
                    }
                    else if (distanceToPlayer > 100f)
                    {
                        return spawnPosition;
                    }
                }
            }
            return spawnPosition;
        }

        public void SpawnRandomNPC(Waypoint waypoint)
        {
            // The check uses >, so with MaxNPCs 40 a spawn at 40 is still allowed and the count
            // reaches 41.
            if (spawned.Count > MaxNPCs)
            {
                return;
            }
            // Returns the hood's own pool if one exists, else a weighted random general pool,
            // which can be null.
            NPCPool npcPool = Singleton<NPCPoolManager>.Instance.GetPool(waypoint.Hood);

            if (npcPool == null)
            {
                return;
            }

            NPC newNPC = npcPool.SpawnNPC();

            if (newNPC != null)
            {
                // Data is looked up by object name, which NPCPool sets to the prefab name.
                newNPC.npcData = Singleton<NPCDB>.Instance.GetNPCData(newNPC.name, npcPool.poolSettings);
                newNPC.OnSpawned(waypoint.transform.position + Vector3.up * 0.01f, npcPool);
                if (!spawned.Contains(newNPC))
                {
                    spawned.Add(newNPC);
                }
            }
        }

        public void DespawnNPC(NPC npc)
        {
            if (npc.npcPool == null)
            {
                return;
            }
            if (spawned.Contains(npc))
            {
                spawned.Remove(npc);
            }
            npc.npcPool.DespawnNPC(npc);
        }
    }
}
