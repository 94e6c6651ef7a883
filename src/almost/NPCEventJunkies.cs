/*
 * Spawns a random number of junkies within 75 units of target, sends all of them to target itself,
 * keeps them from despawning and tracks them until every one has despawned.
 */
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class NPCEventJunkies : NPCEvent
    {
        public List<NPC> npcs = new List<NPC>();

        public Transform target;
        public Vector2 range;
        public NPCPool pool;

        protected override void OnStart()
        {
            base.OnStart();

            int level = Singleton<Main>.Instance.Level / 10 + 1;

            // The upper bound Level / 10 + 1 is excluded. At level 25 it is 3, so with range.x 1
            // one or two junkies spawn.
            int junkieAmount = Random.Range((int)range.x, level);
            for (int i = 0; i < junkieAmount; i++)
            {
                Vector3 randomSpawnPosition = Singleton<NPCSpawner>.Instance.GetSpawnPosition(target.position, 75f);
                NPC npc = pool.SpawnNPC();

                if (npc != null)
                {
                    npc.OnSpawned(randomSpawnPosition, pool);
                    npc.behaviorTree.SetVariableValue("targetPosition", target.position);
                    npc.CanDespawn = false;
                    npc.IsInteracting = true;
                    npcs.Add(npc);
                }
            }
            // When nothing spawned, for example because the pool is not ready or is empty, the
            // event ends at once and the manager reschedules its check.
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
                    npc.behaviorTree.SetVariableValue("finished", false);
                    // Clears both tree variables so a reused pooled NPC starts fresh.
                    npc.behaviorTree.SetVariableValue("displays", null);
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
