/*
 * Event that spawns several dealer NPCs from one pool near target, keeps them from despawning and
 * marks them interacting. It stops once every tracked dealer has despawned, or at once when none
 * could be spawned.
 */
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class NPCEventDealers : NPCEvent
    {
        public Transform target;
        public Vector2 range;
        public NPCPool pool;

        public List<NPC> npcs = new List<NPC>();

        protected override void OnStart()
        {
            int level = Singleton<Main>.Instance.Level / 20;
            base.OnStart();
            // The int Random.Range excludes its upper bound, Level / 20. At level 85 that bound is
            // 4, so with range.x 1 between 1 and 3 dealers spawn.
            int dealerAmount = Random.Range((int)range.x, level);
            for (int i = 0; i < dealerAmount; i++)
            {
                // Each dealer's targetPosition is its own spawn point, picked among waypoints
                // within 100 units of target.
                Vector3 randomSpawnPosition = Singleton<NPCSpawner>.Instance.GetSpawnPosition(target.position, 100f);
                NPC npc = pool.SpawnNPC();

                if (npc != null)
                {
                    npc.CanDespawn = false;
                    npc.OnSpawned(randomSpawnPosition, pool);
                    npc.behaviorTree.SetVariableValue("targetPosition", randomSpawnPosition);
                    npc.IsInteracting = true;
                    npcs.Add(npc);
                }
            }
            if (npcs.Count == 0)
            {
                StopEvent();
            }
        }

        protected override void OnNPCDespawned(NPC npc)
        {
            if (data.isActive)
            {
                if (npcs.Contains(npc))
                {
                    npcs.Remove(npc);
                    // Resets the tree flag on the pooled NPC before that NPC can be reused.
                    npc.behaviorTree.SetVariableValue("finished", false);
                }
                if (npcs.Count == 0)
                {
                    StopEvent();
                }
            }
        }

        protected override void OnStop()
        {
            npcs.Clear();
            base.OnStop();
        }
    }
}
