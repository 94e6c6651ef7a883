/*
 * A seasonal variant of TimedSpawner. It activates only inside a calendar window read from the
 * local system clock, at player level 5 or above, and when difficulty is not Chill. On start it
 * also enables a mission list and makes newly spawned customers sometimes prefer one strain and
 * one merch item. Spawned objects that carry a CharacterRespawner are snapped onto the navmesh or
 * returned to the pool at once. When an object reports it is done, a delayed effect leaves either
 * a seed or a random dropping, plays an explosion and returns the object to the pool.
 */
using System;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using UnityEngine.AI;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class TurkeySpawner : TimedSpawner
    {
        public MissionList missionList;
        public GameObject seed;
        public GameObject[] shit;
        public BI preferredStrain;
        public BI preferredMerch;
        public float preferrredProbability;
        public override bool CanActivate
        {
            get
            {
                // Uses System.DateTime.Now, so the window follows the player's local clock, not
                // game time.
                if (System.DateTime.Now.Month == 11 && System.DateTime.Now.Day >= 20 && System.DateTime.Now.Day <= 30 && Main.Instance.Level > 4)
                {
                    return GameSettingManager.Instance.Difficulty != Setting.Difficulty.Chill;
                }

                return false;
            }
        }
        public override void OnObjectDone(SpawnedObjectBase sob)
        {
            base.OnObjectDone(sob);
            MasterAudio.PlaySound3DAtTransformAndForget("monsterDildo",sob.transform);
            
            // Everything inside runs three seconds after completion and reads sob's transform at
            // that moment.
            SchedulerBase.Schedule(3f, () =>
            {
                // 70% of completions leave a seed and 30% leave a dropping.
                if (UnityEngine.Random.Range(0f, 1f) < 0.7f)//do this more often
                {
                    SpawnSeed(sob);
                }
                else
                {
                    SpawnShit(sob);
                }
                MasterAudio.PlaySound3DAtTransformAndForget("explosion", sob.transform);
                // The "turkExplode" effect is taken from the same pool and returned to it after
                // five seconds.
                pool.Despawn(pool.Spawn("turkExplode", sob.transform.position, sob.transform.rotation), 5f);
                // The object itself goes back to the pool 0.1 seconds after the explosion starts.
                pool.Despawn(sob.transform,0.1f);
            });
        }
        
        protected override void StartEvent()
        {
            base.StartEvent();
            missionList.enabled = true;
            missionList.OnLoaded(MI.Instance.shops[1]);
            // Unregistering before registering keeps a single subscription even if StartEvent runs
            // again.
            EventHandler.UnregisterEvent<NPCCustomer>("OnCustomerSpawned",OnCustomerSpawned);
            EventHandler.RegisterEvent<NPCCustomer>("OnCustomerSpawned",OnCustomerSpawned);
        }
        
        protected override void OnSave()
        {
            base.OnSave();
            missionList.OnSave();
        }

        private void OnCustomerSpawned(NPCCustomer npc)
        {
            // Unity's overloaded equality makes this true once the component has been destroyed.
            // The inherited OnDestroy does not remove this subscription, so the handler removes
            // itself here.
            if (this == null)
            {
                EventHandler.UnregisterEvent<NPCCustomer>("OnCustomerSpawned",OnCustomerSpawned);
                return;
            }
            // Every spawned customer loses its existing preferences, whether or not new ones are
            // added below.
            npc.preferredMerch.Clear();
            npc.preferredStrains.Clear();
            // Example: with preferrredProbability 0.3 at level 5 or higher, about three customers
            // in ten get both preferences.
            if (UnityEngine.Random.Range(0f, 1f) < preferrredProbability && Main.Instance.Level >=5)
            {
                npc.preferredStrains.Add(new InventoryItem(preferredStrain,1,1));
                npc.preferredMerch.Add(new InventoryItem(preferredMerch,1,1));
            }
        }
        protected override GameObject SpawnRandom()
        {
            var go = base.SpawnRandom();
            if (go != null)
            {
                var respawner = go.GetCachedComponent<CharacterRespawner>();
                if (respawner)
                {
                    // Looks for the nearest navmesh point within 5 units of where the object
                    // appeared, in any area.
                    if (NavMesh.SamplePosition(go.transform.position, out var hit, 5, NavMesh.AllAreas))
                    {
                        go.transform.position = hit.position;
                        respawner.Respawn(hit.position, go.transform.rotation, true);
                    }
                    else
                    {
                        // With no navmesh nearby, the object goes back to the pool and the count
                        // is undone here, because OnObjectDone is not called. The caller still
                        // receives the returned object.
                        pool.Despawn(go.transform);
                        SpawnedItemCount--;
                    }
                }
            }

            return go;
        }

        private void SpawnSeed(SpawnedObjectBase sob)
        {
            // The seed is a plain instance placed 0.2 units above the spot; calling OnLoaded on
            // its PurchasableObject is required, and a seed prefab without that component would
            // throw.
            var item = Instantiate(seed, sob.transform.position+Vector3.up*0.2f, sob.transform.rotation);
            item.GetComponent<PurchasableObject>().OnLoaded();
        }

        private void SpawnShit(SpawnedObjectBase sob)
        {
            // Placed just above the ground and 0.2 units behind the object's facing, then returned
            // to the pool after seven seconds.
            var go = pool.Spawn(shit[UnityEngine.Random.Range(0,shit.Length)], sob.transform.position+Vector3.up*0.02f+sob.transform.forward*-0.2f, sob.transform.rotation);
            pool.Despawn(go,7);
        }
    }
}
