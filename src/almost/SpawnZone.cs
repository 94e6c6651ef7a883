/*
 * A box trigger zone that keeps up to maxNPC pedestrians around its waypoints while active.
 * Colliders tagged "EnterZone" or "ExitZone" inside it, counted in m_zoneTriggersInside, or
 * KeepActive make it active. An active zone runs SpawnRoutine, which asks NPCSpawner for NPCs at
 * random waypoints, and an inactive zone runs DespawnRoutine, which empties npcsInZone one NPC at
 * a time. NPC colliders entering and leaving keep npcsInZone and npcCount current. A collider
 * tagged "Hood" hands its pool settings to every waypoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace almost {
    public class SpawnZone : MonoBehaviour
    {
        public int maxNPC = 10;
        /// <summary>
        /// Mirrors npcsInZone.Count and is compared against maxNPC.
        /// </summary>
        public int npcCount;
        /// <summary>
        /// Copied to each waypoint's IsAvailable in Start. When false, it also stops spawning and
        /// makes entering NPCs despawn.
        /// </summary>
        public bool isAvailable = true;
        public List<NPC> npcsInZone = new List<NPC>();
        public List<Waypoint> waypoints = new List<Waypoint>();
        private string npcTag = "NPC";
        private string enterZoneTag = "EnterZone";
        private string exitZoneTag = "ExitZone";
        private string hoodTag = "Hood";
        public bool IsActive { get; set; }

        public NPCPool activeHood;

        bool m_KeepActive;
        /// <summary>
        /// True while at least one zone trigger is inside; it stops a cleared KeepActive from
        /// deactivating the zone.
        /// </summary>
        bool m_shouldBeActive;
        int m_zoneTriggersInside;

        public bool KeepActive {
            get { return m_KeepActive; }
            set {
                m_KeepActive = value;

                if (m_KeepActive)
                {
                    IsActive = true;
                    // Stopping all coroutines first ensures only one of the two routines runs.
                    StopAllCoroutines();
                    StartCoroutine("SpawnRoutine");
                }
                else
                {
                    // Clearing KeepActive while a zone trigger is still inside leaves the zone
                    // active.
                    if (m_shouldBeActive)
                        return;

                    IsActive = false;
                    StopAllCoroutines();
                    StartCoroutine("DespawnRoutine");
                }
            }
        }

        private void Start()
        {
            System.Random rnd = new System.Random();

            // The order is shuffled by sorting on a random key.
            waypoints = waypoints.OrderBy(x => rnd.Next()).ToList();

            foreach (Waypoint wp in waypoints)
            {
                // Waypoints added after Start do not get this value here.
                wp.IsAvailable = isAvailable;
            }
        }

        private void OnAssignedHood(NPCPool hoodScript)
        {
            activeHood = hoodScript;
            foreach (Waypoint wp in waypoints)
            {
                wp.Hood = hoodScript.poolSettings;
            }
        }

        public void CreateZone(Vector3 position, Vector3 size)
        {
            transform.position = position;

            // GetWaypoints reads this BoxCollider, so it must be added first.
            BoxCollider col = gameObject.AddComponent<BoxCollider>();
            col.size = size;
            col.isTrigger = true;

            GetWaypoints();
        }

        public void GetWaypoints()
        {
            //get all waypoints
            Collider[] colliders = Physics.OverlapBox(transform.position, GetComponent<BoxCollider>().size / 2, Quaternion.identity, LayerMask.GetMask(new string[] { "Waypoint" }), QueryTriggerInteraction.Collide);

            foreach (Collider col in colliders)
            {
                //add to list
                Waypoint wp = col.gameObject.GetComponent<Waypoint>();

                // Vehicle waypoints are left out.
                if (wp != null && wp.waypointType == Waypoint.WaypointType.Pedestrian)
                    waypoints.Add(wp);
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(enterZoneTag) || other.CompareTag(exitZoneTag))
            {
                // Counting lets overlapping triggers be tracked, so the zone stays active until
                // the last one leaves.
                m_zoneTriggersInside++;
                m_shouldBeActive = true;

                // The return also skips the NPC and hood checks below for this collider.
                if (IsActive)
                    return;

                IsActive = true;
                StopAllCoroutines();
                StartCoroutine("SpawnRoutine");
            }

            //check it's an NPC
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(npcTag))
            {
                NPC npc = GetNPC(other);

                if (npc != null)
                {
                    // An inactive or unavailable zone despawns any NPC that enters it.
                    if (IsActive && isAvailable)
                    {
                        AddNPC(npc);

                        npc.zone = this;
                    }
                    else
                    {
                        //run despawn
                        npc.Despawn();
                    }
                }
            }

            //check if assigned hood
            if (other.CompareTag(hoodTag))
            {
                NPCPool hoodScript = other.GetComponent<NPCPool>();

                if (hoodScript != null)
                    OnAssignedHood(hoodScript);
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if (other.CompareTag(enterZoneTag) || other.CompareTag(exitZoneTag))
            {
                // The clamp keeps an unmatched exit from driving the count below zero.
                m_zoneTriggersInside = Mathf.Max(0, m_zoneTriggersInside - 1);
                m_shouldBeActive = m_zoneTriggersInside > 0;

                // Any of these returns also skips the NPC removal below.
                if (!IsActive || KeepActive || m_shouldBeActive)
                    return;

                IsActive = false;
                StopAllCoroutines();
                StartCoroutine("DespawnRoutine");
            }
        
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(npcTag))
            {
                NPC npc = GetNPC(other);

                if (npc != null)
                {
                    RemoveNPC(npc);
                }
            }
        }

        private NPC GetNPC(Collider collider)
        {
            return collider.attachedRigidbody.GetComponent<NPC>();
        }

        public void AddNPC(NPC npc)
        {
            if (npcsInZone.Contains(npc) == false)
            {
                npcsInZone.Add(npc);
                npcCount = npcsInZone.Count;
            }
        }

        public void RemoveNPC(NPC npc)
        {
            if (npcsInZone.Contains(npc))
            {
                npcsInZone.Remove(npc);
                npcCount = npcsInZone.Count;
            }
        }

        private IEnumerator SpawnRoutine()
        {
            while (IsActive && isAvailable)
            {
                if (waypoints.Count > 0)
                {
                    // npcCount rises only through AddNPC when a spawned NPC's collider enters this
                    // trigger. The inner loop does not recheck IsActive, and it ends once enough
                    // spawned NPCs have arrived.
                    while (npcCount < maxNPC) 
                    {
                        // A successful spawn outside preload adds a short extra delay.
                        if (NPCSpawner.Instance.SpawnNPC(waypoints[Random.Range(0, waypoints.Count)]) && !NPCSpawner.Instance.preload)
                        {
                            yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.2f));
                        }

                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
                    }
                }

                // The outer loop rechecks the count every 1 to 2 seconds.
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            }
        }

        private IEnumerator DespawnRoutine()
        {
            // Stops as soon as the zone becomes active again.
            while (!IsActive && npcsInZone.Count > 0)
            {
                // RemoveNPC removes the head each time, so the next pass moves on to the following
                // NPC.
                NPC npc = npcsInZone[0];

                npc.Despawn();
                RemoveNPC(npc);

                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
            }
        }
    }
}
