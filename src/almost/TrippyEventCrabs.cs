/*
 * A TrippyEvent in which the player hits holes spawned inside spawnArea. Each hole that is hit
 * becomes a crab, and the event succeeds once reqCount holes have been hit. StartEvent sets the
 * player's InventoryOpen state and spawns the holes, and OnStart equips equipItem one second
 * later. Holes call OnHoleHit and crabs call OnCrabDead or DespawnCrab. OnStop returns the
 * remaining holes and crabs to the pool, unequips the item, and clears the state before the base
 * stop logic runs.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Networking.Character;
using Opsive.UltimateCharacterController.StateSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class TrippyEventCrabs : TrippyEvent
    {
        /// <summary>
        /// #Q# becomes the number of hits still needed; for example, reqCount 5 and curCount 2 give
        /// "3".
        /// </summary>
        public override string Description => base.Description.Replace("#Q#", (reqCount - curCount).ToString());
        public InventoryItem equipItem;
        public BoxCollider spawnArea;
        public LayerMask layerMask;
        /// <summary>
        /// Lists the holes not yet hit and the crabs still alive. Entries are removed on a hit or
        /// death, so OnStop only handles the rest.
        /// </summary>
        List<GameObject> holes = new List<GameObject>();
        List<TrippyCrab> crabs = new List<TrippyCrab>();
        public GameObject holeObject;
        public override void StartEvent()
        {
            base.StartEvent();
            StateManager.SetState(player.gameObject, "InventoryOpen", true);
            SpawnCrabHoles();
        }
        public override void OnStart()
        {
            
            base.OnStart();
            // The item is equipped one second after the event starts.
            SchedulerBase.Schedule(1, () => {

                EquipItem(equipItem);
            });
           

          
            
        }
        public override void OnStop(bool isSuccess)
        {
            DespawnHoles();
            DespawnCrabs();
            UnequipItem(true);
            StateManager.SetState(player.gameObject, "InventoryOpen", false);
            base.OnStop(isSuccess);
        }

        void SpawnCrabHoles()
        {
            // Twice as many holes as required hits are spawned; for example, reqCount 4 gives 8
            // holes.
            int spawnAmount = reqCount * 2;
            for (int i = 0; i < spawnAmount; i++)
            {
               var hole = pool.Spawn("CrabHole").gameObject;     
                holes.Add(hole);
                var cHole = hole.GetComponent<TrippyHole>();
                var point = GetRandomPointInsideCollider(spawnArea);
                // Each hole is sunk 0.35 below the ground hit and given a random rise duration of
                // 1 to 2.5 seconds. TrippyHole.Init uses the surface normal as Euler angles.
                cHole.Init(this, point.point - Vector3.up * 0.35f, point.normal, UnityEngine.Random.Range(1f, 2.5f));
            }
        }
        void DespawnHoles()
        {
            for (int i = 0; i < holes.Count; i++)
            {
                pool.Despawn(holes[i].transform);
            }
            holes.Clear();
        }
        public void OnHoleHit(TrippyHole hole)
        {
            // The hole is removed from the list because it despawns itself right after this call,
            // which keeps DespawnHoles from despawning it a second time.
            holes.Remove(hole.gameObject);
            var tempPit = pool.Spawn("SandPit", hole.transform.position + Vector3.up * 0.2f, hole.transform.rotation);
            // A sand pit effect appears at the hole and is despawned after 2 seconds.
            pool.Despawn(tempPit, 2);
            curCount++;
            var crab = pool.Spawn("CrabTemplateV1", hole.transform.position + Vector3.up * 0.2f, hole.transform.rotation).gameObject.GetCachedComponent<TrippyCrab>();
            crab.Init(this, player.gameObject);
            crabs.Add(crab);
            // Completion is checked half a second after the crab spawns.
            SchedulerBase.Schedule(0.5f, CompleteCheck);
        }
        void CompleteCheck()
        {
            if (reqCount <= curCount)
            {
                StopEvent(true, false);
            }
        }
        public void OnCrabDead(TrippyCrab crab)
        {
            crabs.Remove(crab);
            // The 2-second delay lets the crab's dissolve tween finish before the crab returns to
            // the pool.
            pool.Despawn(crab.transform, 2);
            SpawnRandomReward(crab.transform.position);
        }
        public void DespawnCrab(TrippyCrab crab)
        {
            pool.Despawn(crab.transform);
        }
        void DespawnCrabs()
        {
            // Each crab starts its fade-out and despawns itself through DespawnCrab, so the list
            // can be cleared right away.
            for (int i = 0; i < crabs.Count; i++)
            {
                crabs[i].OnEnd();
            }
            crabs.Clear();
        }
        /// <summary>
        /// Picks a random point in the box's local extents, ignoring its center, and converts it to
        /// world space. It then casts down from 10 units above for up to 50 units against
        /// layerMask, ignoring triggers. On a miss it calls itself again with a new point until a
        /// ray hits.
        /// </summary>
        public RaycastHit GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                UnityEngine.Random.Range(-extents.x, extents.x),
                UnityEngine.Random.Range(-extents.y, extents.y),
                UnityEngine.Random.Range(-extents.z, extents.z)
            );
            if (Physics.Raycast(boxCollider.transform.TransformPoint(point) + Vector3.up * 10, Vector3.down, out RaycastHit hit, 50, layerMask, QueryTriggerInteraction.Ignore) )
            {
              
                return hit;
            }

            return GetRandomPointInsideCollider(boxCollider);
        }

        public override BO SpawnRandomReward(Vector3 atPosition)
        {
            // 70 percent chance: after 0.8 seconds, a "crabReward" effect appears for 3 seconds
            // and the base reward is detached and marked as dropped and not picked up. The method
            // always returns null because the reward is created later.
            if (UnityEngine.Random.Range(0f, 1f) < 0.7f) {
                SchedulerBase.Schedule(0.8f, () => {

                    Transform temp = pool.Spawn("crabReward", atPosition, Quaternion.identity);
               
                    pool.Despawn(temp, 3);
                    var bo = base.SpawnRandomReward(atPosition);
                    bo.transform.SetParent(null);
                    bo.IsDropped = true;
                    bo.IsPickedUp = false;

                });
            }
            return null;
        }
    }
}
