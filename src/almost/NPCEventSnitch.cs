/*
 * Spawns one snitch NPC from snitchPool near target, keeps it from despawning and gives it the
 * pool's group. The event stops when that NPC despawns, or at once if the pool returns none.
 */
using UnityEngine;
using Opsive.Shared.Events;
using BehaviorDesigner.Runtime;

namespace almost
{
    public class NPCEventSnitch : NPCEvent
    {
        public Transform target;
        public NPCPool snitchPool;
        public NPC snitch;

        protected override void OnStart()
        {
            base.OnStart();
            snitch = snitchPool.SpawnNPC();
            if (snitch != null)
            {
                Vector3 spawnPosition = Singleton<NPCSpawner>.Instance.GetSpawnPosition(target.position, 75f);
                snitch.OnSpawned(spawnPosition, snitchPool);
                snitch.CanDespawn = false;
                snitch.npcData.group = snitchPool.poolSettings.npcSettings;
            }
            else
            {
                StopEvent();
            }
        }

        protected override void OnNPCDespawned(NPC npc)
        {
            // Only this event's own snitch counts; despawns of other NPCs are ignored.
            if(npc == snitch)
            {
                if (data.isActive)
                {
                    StopEvent();
                }
            }
        }

        protected override void OnStop()
        {
            snitch = null;
            base.OnStop();
        }
    }
}
