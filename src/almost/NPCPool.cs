/*
 * Pool of pre-instantiated NPC objects kept in two lists: despawned, which are inactive and free,
 * and spawned, which are active. Awake either instantiates every prefab inactive or, for a pool
 * already built, runs DisableNPCs. That coroutine activates each NPC once over staggered frames
 * and then despawns them all, and only its end sets isReady; until then SpawnNPC returns null.
 * NPCPoolManager weighs pools with Probability and IsAvailable, while SpawnNPC and DespawnNPC move
 * NPCs between the two lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class NPCPool : MonoBehaviour
    {
        private string despawnedMessage = "OnDespawned";

        public PoolSettings poolSettings;

        public List<NPC> spawned;
        public List<NPC> despawned;

        /// <summary>
        /// Zero means the weight comes from poolSettings instead.
        /// </summary>
        public int spawnProbability;

        public int Probability
        {
            get
            {
                if (spawnProbability != 0)
                {
                    return spawnProbability;
                }
                else
                {
                    return poolSettings.SpawnProbability;
                }
            }
        }

        public bool IsAvailable(double sum)
        {
            // the current fraction of npcs in existance that are of this pool type
            float existingProbability = (float)spawned.Count / (float)Singleton<NPCPoolManager>.Instance.ExistingNPCCount;

            // the current fraction of npcs that are of this pool type
            float probabilityQuotient;

            if (Singleton<NPCPoolManager>.Instance.SpawnedNPCCount > 0)
            {
                probabilityQuotient = (float)spawned.Count / (float)Singleton<NPCPoolManager>.Instance.SpawnedNPCCount;
            }
            else
            {
                probabilityQuotient = 0;
            }

            // The target share is this pool's weight over the sum of all weights. Example: with 4
            // spawned here, 100 existing and 20 spawned overall, the average is (0.04 + 0.2) / 2 =
            // 0.12. A weight of 10 out of 50 gives a target of 0.2, so the pool is available.
            double spawnProbability = (float)Probability / sum;
            return ((existingProbability + probabilityQuotient) / 2f) < spawnProbability;
        }

        private bool isReady;

        private void Awake()
        {
            if (poolSettings.generated == false)
            {
                GeneratePool();
            }
            else
            {
                StartCoroutine("DisableNPCs");
            }
        }

        public void OnPreSave()
        {
            for (int i = 0; i < despawned.Count; i++)
            {
                despawned[i].OnPreSave();
            }
            for (int i = 0; i < spawned.Count; i++)
            {
                spawned[i].OnPreSave();
            }
        }

        private IEnumerator DisableNPCs()
        {
            // A random delay of up to 0.3 seconds spreads this work across pools that start
            // together.
            yield return new WaitForSeconds(Random.Range(0, 0.3f));
            yield return new WaitForEndOfFrame();

            // Activating each NPC lets its Awake and OnEnable run before the pool is used. The
            // extra frame on about half the steps spreads the cost.
            for (int i = 0; i < despawned.Count; i++)
            {
                despawned[i].gameObject.SetActive(true);
                yield return new WaitForEndOfFrame();
                if (Random.Range(0, 2) < 1)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            for (int i = 0; i < despawned.Count; i++)
            {
                // OnDespawned runs while the NPC is still active; the object is then hidden and
                // stays in despawned.
                despawned[i].OnDespawned();
                despawned[i].gameObject.SetActive(false);
            }
            isReady = true;
        }

        private void GeneratePool()
        {
            spawned = new List<NPC>(poolSettings.npcs.Length);
            despawned = new List<NPC>(poolSettings.npcs.Length);
            for (int i = 0; i < poolSettings.npcs.Length; i++)
            {
                GameObject newNPC = Instantiate(poolSettings.npcs[i]);
                // Drops the "(Clone)" suffix that Instantiate adds, because NPCSpawner looks up
                // NPC data by this name.
                newNPC.name = poolSettings.npcs[i].name;
                newNPC.transform.parent = this.transform;
                newNPC.transform.localScale = Vector3.one * BatchPoolSetup.npcScale;
                despawned.Add(newNPC.GetComponent<NPC>());
                newNPC.SetActive(false);
            }
        }

        public NPC SpawnNPC()
        {
            if (despawned.Count == 0 || !isReady)
            {
                return null;
            }
            else
            {
                NPC spawning = despawned[Random.Range(0, despawned.Count)];
                // If the random pick cannot spawn, null is returned without trying another NPC.
                if (!spawning.CanSpawn)
                {
                    return null;
                }
                despawned.Remove(spawning);
                spawned.Add(spawning);

                spawning.gameObject.SetActive(true);

                return spawning;
            }
        }

        /// <summary>
        /// Repeated calls leave each list without duplicates.
        /// </summary>
        public void DespawnNPC(NPC npc)
        {
            if (!despawned.Contains(npc))
            {
                despawned.Add(npc);
            }
            if (spawned.Contains(npc))
            {
                spawned.Remove(npc);
            }

            // DontRequireReceiver avoids an error when no component handles "OnDespawned". The
            // message is sent before the object is deactivated.
            npc.gameObject.SendMessage(despawnedMessage, SendMessageOptions.DontRequireReceiver);
            npc.gameObject.SetActive(false);
        }
    }
}
