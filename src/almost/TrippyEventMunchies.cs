/*
 * Runs a timed event in which monsters pour out of the event trigger and the player must kill a
 * required number of them. StartEvent puts the player in an inventory-open state and spawns the
 * monsters. OnStart places a cart at the trigger and equips the event item a second later. Each
 * kill reported by a monster raises the count, may drop a reward at that monster's spot, and
 * triggers a delayed completion check. OnStop undoes the player state and item and ends every
 * monster still in the list.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.StateSystem;
using Opsive.UltimateCharacterController.Character.Abilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class TrippyEventMunchies : TrippyEvent
    {
        public GameObject explodingCart;
        public InventoryItem equipItem;
        public InventoryItem ammoItem;

        /// <summary>
        /// Monsters still alive in this event. Kills remove them, and DespawnMonsters ends whatever
        /// is left.
        /// </summary>
        List<MonsterObject> monsters = new List<MonsterObject>();
        public List<CustomItem> monsterBodies;

        public override string Description
        {
            get
            {
                // #Q# becomes the number of kills still needed, for example 7 when reqCount is 10
                // and curCount is 3.
                return base.Description.Replace("#Q#", (reqCount - curCount).ToString()).Replace("#I#", "Munchies");
            }
        }

        public override void StartEvent()
        {
            base.StartEvent();
            // The state is turned back off in OnStop, so every StartEvent needs a matching stop.
            StateManager.SetState(player.gameObject, "InventoryOpen", true);
            SpawnMonsters();
        }

        public override void OnStart()
        {
            base.OnStart();
            SpawnCart();
            // The item is equipped a second after the start rather than at once.
            SchedulerBase.Schedule(1, () =>
            {
                EquipItem(equipItem);
            });
        }

        public override void OnStop(bool isSuccess)
        {
            // Teardown runs before base.OnStop, so the player state, the item and the monsters are
            // cleared while the event's own references are still set.
            StateManager.SetState(player.gameObject, "InventoryOpen", false);
            UnequipItem(true);
            DespawnMonsters();
            base.OnStop(isSuccess);
        }

        private void LoadAmmo()
        {
            CarryObject carryObject = player.GetAbility<CarryObject>();
            if (carryObject != null && carryObject.m_Movable != null)
            {
                ShootableObject carried = carryObject.m_Movable.m_GameObject.GetComponent<ShootableObject>();
                if (carried != null)
                {
                    carried.isReloadable = false;
                    carried.CanAddToInventory = false;
                    carried.AddItem(ammoItem);
                }
            }
        }

        public void OnMonsterKilled(MonsterObject monster)
        {
            // Every kill counts toward the goal, whether or not the monster is still in the list.
            curCount++;
            if (monsters.Contains(monster))
            {
                monsters.Remove(monster);
            }
            SpawnRandomReward(monster.monsterSpot.transform.position);
            // The completion check runs half a second later, so the reward above spawns first.
            // With reqCount 5, the fifth kill stops the event as a success.
            SchedulerBase.Schedule(0.5f, CompleteCheck);
        }

        private void CompleteCheck()
        {
            if (reqCount <= curCount)
            {
                StopEvent(true, false);
            }
        }

        void SpawnCart()
        {
            GameObject go = Instantiate(explodingCart, trigger.transform.position, trigger.transform.rotation);
        }

        IEnumerator EnableMonsters()
        {
            int spawnCount = (reqCount + 10);
            for (int i = 0; i < spawnCount; i++)
            {
                // Every monster comes from the shared pool, and a randomly chosen body prefab is
                // instantiated and attached to it.
                MonsterObject monster = pool.Spawn("MonsterBase", trigger.transform.position + Vector3.up * 0.1f, Quaternion.identity).GetComponent<MonsterObject>();

                MonsterBody body = Instantiate(monsterBodies[Random.Range(0, monsterBodies.Count)].prefab).GetComponent<MonsterBody>();
                monster.SetupBody(body);

                // Each monster is spread up to 0.1 units along x and z around a point 0.2 units
                // above the trigger, so the group does not start stacked in one spot.
                monster.transform.position = trigger.transform.position + Vector3.up * 0.2f + Vector3.left * Random.Range(-0.1f, 0.1f) + Vector3.forward * Random.Range(-0.1f, 0.1f);
                monster.SetMoveHeight(Random.Range(1.5f, 3f), Random.Range(0.5f, 1f), 1);
                monster.Setup(this, player.gameObject);
                if (!monsters.Contains(monster))
                {
                    monsters.Add(monster);
                }
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }
        }

        void SpawnMonsters()
        {
            // Two more monsters are spawned than kills required; with reqCount 5, seven appear at
            // once.
            int spawnCount = (reqCount + 2);
            for (int i = 0; i < spawnCount; i++)
            {
                MonsterObject monster = pool.Spawn("MonsterBase", trigger.transform.position + Vector3.up * 0.1f, Quaternion.identity).GetComponent<MonsterObject>();

                MonsterBody body = Instantiate(monsterBodies[Random.Range(0, monsterBodies.Count)].prefab).GetComponent<MonsterBody>();
                monster.SetupBody(body);

                monster.transform.position = trigger.transform.position + Vector3.up * 0.2f + Vector3.left * Random.Range(-0.1f, 0.1f) + Vector3.forward * Random.Range(-0.1f, 0.1f);
                monster.SetMoveHeight(Random.Range(1.5f, 3f), Random.Range(0.5f, 1f), 1);
                monster.Setup(this, player.gameObject);
                if (!monsters.Contains(monster))
                {
                    monsters.Add(monster);
                }
            }
        }

        void DespawnMonsters()
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                // OnEnd fades each remaining body out at a staggered random time. The list is
                // cleared only after every monster has been told.
                monsters[i].OnEnd();
            }
            monsters.Clear();
        }

        public override BO SpawnRandomReward(Vector3 atPosition)
        {
            // Roughly half of all kills drop nothing: any roll above 0.5 returns null without
            // calling the base reward.
            float value = Random.Range(0f, 1f);
            if (value > 0.5f)
            {
                return null;
            }
            MasterAudio.PlaySound3DFollowTransformAndForget("monsterDildo", transform);
            BO bo = base.SpawnRandomReward(atPosition);
            // After 0.2 seconds the reward is dropped with physics, if it is carried through a
            // MovableCarry.
            SchedulerBase.Schedule(0.2f, () =>
            {
                (bo.m_Movable as MovableCarry)?.DropWithPhysics(true);
            });
            return bo;
        }
    }
}
