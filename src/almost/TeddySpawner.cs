/*
 * Spawns teddy characters that either explode or are saved. A teddy finished by the player laughs,
 * and 3 seconds later explodes into 1 to 5 joint objects with an effect. A teddy passed to
 * OnTeddySaved is replaced by a random present, and picking that present up gives the player the
 * bong item. SpawnRandom snaps spawned characters to the NavMesh and respawns them; any that find
 * no NavMesh point nearby are returned to the pool.
 */
using BehaviorDesigner.Runtime;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using UnityEngine.AI;

namespace almost
{
    public class TeddySpawner : TimedSpawner
    {
        public GameObject joint;
        public BI bong;

        public override bool CanActivate
        {
            get
            {
                if (System.DateTime.Now.Month == 12)
                {
                    if (System.DateTime.Now.Day >= 14)
                    {
                        if (System.DateTime.Now.Day <= 31 && Singleton<Main>.Instance.Level > 4)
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


            // Presents are recognised by their name. They skip base.OnObjectDone because
            // OnTeddySaved already made that call for the teddy they replaced.
            if(!sob.name.Contains("present"))
            {
                base.OnObjectDone(sob);
                MasterAudio.PlaySound3DAtTransformAndForget("tedhohoho", sob.transform);

                // Sounds, joints and the explosion effect all read sob.transform 3 seconds later.
                // The teddy is despawned only 0.02 seconds after that.
                SchedulerBase.Schedule(3, () =>
                {
                    MasterAudio.PlaySound3DAtTransformAndForget("explosion", sob.transform);
                    MasterAudio.PlaySound3DAtTransformAndForget("tedExplode", sob.transform);
                    SpawnSomething(sob);



                    pool.Despawn(pool.Spawn("turkExplode", sob.transform.position, sob.transform.rotation), 5f);
                    pool.Despawn(sob.transform, 0.02f);
                });

             
              
            }
            else
            {
                MasterAudio.PlaySound3DAtTransformAndForget("pickup", sob.transform);
                MasterAudio.PlaySound3DAtTransformAndForget("present", sob.transform);

                var playerInv = Singleton<Main>.Instance.Player.GetCachedComponent<PlayerInventory>();
                
                int itemAmount = 1;
                playerInv.ActiveInventory.Add(bong, 100, itemAmount);
                EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData { instant = true, message = "PICKED UP A " + bong.ItemName, timeShown = 2f });

                pool.Despawn(pool.Spawn("presentFX", sob.transform.position, sob.transform.rotation), 3f);
                pool.Despawn(sob.transform);
            }

            
        }

        public void OnTeddySaved(GameObject go)
        {
            // Counts the teddy as done with the base spawner without calling the teddy's own
            // OnDone.
            SpawnedObjectBase sob = go.GetComponent<SpawnedObjectBase>();
            base.OnObjectDone(sob);

            MasterAudio.PlaySound3DAtTransformAndForget("tedExplode", sob.transform);
            pool.Despawn(pool.Spawn("teddyFX", sob.transform.position + Vector3.up, sob.transform.rotation), 3f);

            MasterAudio.PlaySound3DAtTransformAndForget("present", sob.transform);

            SchedulerBase.Schedule(0.2f, () =>
            {
                // Random.Range(1, 4) gives 1, 2 or 3, so the pool entry is tpresent1, tpresent2 or
                // tpresent3. A component is added when the prefab lacks one.
                GameObject presentGO = pool.Spawn("tpresent" + Random.Range(1, 4).ToString(), sob.transform.position + Vector3.up, sob.transform.rotation).gameObject;
                SpawnedObjectBase presentSOB = presentGO.GetComponent<SpawnedObjectBase>();
                if (presentSOB == null)
                {
                    presentSOB = presentGO.AddComponent<SpawnedObjectBase>();
                }

                // With a null location, Setup parents the present to this spawner and resets its
                // local position. That is why the world position is set again on the next line.
                presentSOB.Setup(this, null);
                presentSOB.transform.position = sob.transform.position + Vector3.up;
                // This is set after Setup, so the present finishes when a tagged rigidbody touches
                // it.
                presentSOB.useTrigger = true;
                pool.Despawn(sob.transform);
            });
        }

        protected override void StartEvent()
        {
            base.StartEvent();
        }

        protected override void OnSave()
        {
            base.OnSave();
        }

        protected override GameObject SpawnRandom()
        {
            // Only objects carrying a CharacterRespawner get NavMesh placement.
            var go = base.SpawnRandom();
            if (go != null)
            {
                var respawn = go.GetCachedComponent<CharacterRespawner>();

                if (respawn)
                {
                    if (NavMesh.SamplePosition(go.transform.position, out NavMeshHit hit, 5f, NavMesh.AllAreas))
                    {
                        go.transform.position = hit.position;
                        respawn.Respawn(hit.position, go.transform.rotation, true);
                        // Clears the Target that TeddyTrigger sets, so a reused teddy starts
                        // without one.
                        go.GetComponent<BehaviorTree>().SetVariableValue("Target",null);
                    }
                    else
                    {
                        pool.Despawn(go.transform);
                        // With no NavMesh point within 5 units, the object goes back to the pool
                        // and SpawnedItemCount is lowered by one.
                        SpawnedItemCount--;
                    }

                }

            }

            return go;
        }




        void SpawnSomething(SpawnedObjectBase sob)
        {
            // The int Random.Range yields 1 to 5 joints. Each appears 1.5 units above the teddy
            // with up to 0.3 units of horizontal jitter and a random rotation.
            int amount = Random.Range(1, 6);
            for (int i = 0; i < amount; i++)
            {
                var jointObj = Instantiate(joint, sob.transform.position + Vector3.up * 1.5f + Vector3.right * Random.Range(-0.3f, 0.3f) + Vector3.forward * Random.Range(-0.3f, 0.3f), sob.transform.rotation);




                var mc = jointObj.GetComponent<MovableCarry>();
                mc.transform.rotation = Random.rotation;

                mc.DropWithPhysics();
                mc.CancelPhysics(1f);
            }
        }

    }
}
