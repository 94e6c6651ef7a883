/*
 * Runs the dolphin-riding trippy event. After the base start, it places the dolphin near the
 * trigger and spawns reqCount crates and five times as many fish at random points in spawnArea.
 * OnStart mounts the player on the dolphin. TrippyFish and TrippyOceanCrate report hits back. Fish
 * change curCount or totalTime according to their colour state, and crates give a random inventory
 * reward. The event ends with success once curCount reaches reqCount. Stopping unequips the held
 * item before the base stop, then OnStop dismounts, teleports, unequips everything and returns all
 * pooled objects.
 */
using Opsive.UltimateCharacterController.Inventory;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.AddOns.Swimming;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Character.Abilities;
using NWH.DWP2.WaterObjects;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.Shared.Events;
using PixelCrushers.DialogueSystem;
using DarkTonic.MasterAudio;

namespace almost
{
    public class TrippyEventDolphin : TrippyEvent
    {
        public DriveableShip dolphin;
        public BoxCollider spawnArea;
        public LayerMask layerMask;
        public GameObject holeObject;

        private PlayerInventory playerInventory;

        private List<GameObject> crates = new List<GameObject>();
        private List<TrippyFish> fish = new List<TrippyFish>();

        /// <summary>
        /// Replaces the #Q# placeholder with the number of fish still needed: with reqCount 5 and
        /// curCount 2, it shows "3".
        /// </summary>
        public override string Description { get => base.Description.Replace("#Q#", (reqCount - curCount).ToString()); }

        public override bool CanShowHint(StrainItem strain, float high)
        {
            return base.CanShowHint(strain, high) && PlayerInZone;
        }

        public override bool CanShowTrigger(StrainItem strain, float high)
        {
            // The trigger is hidden while the player is in the zone but driving the wheelchair.
            return base.CanShowTrigger(strain, high) && PlayerInZone && !IsPlayerInWheelchair;
        }

        /// <summary>
        /// True only when one of the player's DriveV2 abilities has the wheelchair object ID and is
        /// currently active.
        /// </summary>
        bool IsPlayerInWheelchair
        {
            get
            {
                if (player != null)
                {
                    DriveV2[] abilities = player.GetAbilities<DriveV2>();

                    for (int i = 0; i < abilities.Length; i++)
                    {
                        if (abilities[i].ObjectID == (int)ObjectIdentifier.OBJECT_ID_WHEELCHAIR && abilities[i].IsActive)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

        }

        public override void StartEvent()
        {
            base.StartEvent();

            // Cached for GetRandomReward, which skips giving the reward when no PlayerInventory is
            // found.
            playerInventory = player.gameObject.GetCachedComponent<PlayerInventory>();
            SetupDolphin();
            SpawnCrates();
            SpawnFish();

            // Called once after the dolphin, crates and fish have all been positioned.
            WaterObjectManager.Instance.Synchronize();
        }

        public override void OnStart()
        {
            base.OnStart();
            StartRiding();
        }

        public override void StopEvent(bool isSuccess, bool isSilent = false)
        {
            // The held item is unequipped before the base stop logic runs.
            UnequipItem();
            base.StopEvent(isSuccess, isSilent);
        }

        public override void OnStop(bool isSuccess)
        {
            // cleanup
            StopRiding(isSuccess);
            // Teleport is also what calls base.OnStop. On success that call is scheduled 1.5
            // seconds later, so the cleanup steps below run before it.
            Teleport(isSuccess);
            UnequipEverything();
            DespawnFish();
            DespawnCrates();
            DisableDolphin();
        }

        void UnequipItem()
        {
            if (player == null) return;

            var ability = player.GetAbility<UnequipInventoryItem>();
            ability.StartAbility(false, true, true);
        }

        void UnequipEverything()
        {
            if (player != null)
            {
                var ability = player.GetAbility<Opsive.UltimateCharacterController.Character.Abilities.Items.UnequipEverything>();
                ability?.StartAbility();
            }
        }

        void StartRiding()
        {
            DriveV2[] abilities = player.GetAbilities<DriveV2>();
            for (int i = 0; i < abilities.Length; i++)
            {
                // Only the first DriveV2 ability whose ObjectID matches the dolphin is started,
                // with the dolphin as its target.
                if (abilities[i].ObjectID == dolphin.ObjectID)
                {
                    abilities[i].StartAbility(dolphin);
                    break;
                }
            }
        }

        void StopRiding(bool isSuccess)
        {
            // Stops every DriveV2 ability on the player, not just the dolphin one.
            var abilities = player.GetAbilities<DriveV2>();

            foreach (DriveV2 ability in abilities)
            {
                ability.StopAbility();
            }
        }

        void Teleport(bool isSuccess)
        {
            if (isSuccess) // quest was a success, play splash and hole animation
            {
                MasterAudio.PlaySound3DAtTransformAndForget("dolphinGood", dolphin.transform, 1f);

                // The tunnel effect is parented to the player and tilted -90 degrees on X, then
                // returned to the pool after 4 seconds.
                var hole = pool.Spawn("trippyTunnel", player.transform.position, player.transform.rotation, player.transform);
                hole.localRotation = Quaternion.Euler(-90f, 0f, 0f);
                pool.Despawn(hole, 4f);

                MasterAudio.PlaySound3DFollowTransformAndForget("crateShow", player.transform, 1f);

                // After 1.5 seconds, the player is moved to the trigger and the base stop
                // completes.
                SchedulerBase.Schedule(1.5f, () =>
                {
                    player.SetPosition(trigger.transform.position);

                    base.OnStop(isSuccess);
                });
            }
            else
            {
                base.OnStop(isSuccess);
            }

        }

        void SetupDolphin()
        {
            // Places the dolphin 10 units along negative world Z from the trigger.
            dolphin.transform.position = trigger.transform.position - Vector3.forward * 10f;
            dolphin.gameObject.SetActive(true);
        }

        void SpawnCrates()
        {
            // i holds reqCount and j counts up, so one crate is spawned per required fish.
            for (int i = reqCount, j = 0; j < i; j++)
            {
                GameObject crate = pool.Spawn("TrippyOceanCrate").gameObject;
                crates.Add(crate);
                TrippyOceanCrate cr = crate.GetComponent<TrippyOceanCrate>();
                Vector3 point = GetRandomPointInsideCollider(spawnArea);

                cr.Setup(this, point);
            }
        }

        void DespawnCrates()
        {
            for (int i = 0; i < crates.Count; i++)
            {
                pool.Despawn(crates[i].transform);
            }

            crates.Clear();
        }


        void SpawnFish()
        {
            // Spawns five fish per required hit: reqCount 4 gives 20 fish.
            for (int i = reqCount, j = 0; j < i * 5; j++)
            {
                TrippyFish clone = pool.Spawn("TrippyFish").gameObject.GetComponent<TrippyFish>();
                fish.Add(clone);
                Vector3 point = GetRandomPointInsideCollider(spawnArea);

                clone.Setup(this, point);
            }
        }

        void DespawnFish()
        {
            for (int i = 0; i < fish.Count; i++)
            {
                pool.Despawn(fish[i].transform);
            }

            fish.Clear();
        }

        void DisableDolphin()
        {
            dolphin.gameObject.SetActive(false);
        }

        public void OnCrateHit(TrippyOceanCrate crate)
        {
            // Removed from the list first, so DespawnCrates does not return this crate to the pool
            // a second time.
            crates.Remove(crate.gameObject);

            // The hit effect is spawned at the crate and returned to the pool after 2 seconds.
            pool.Despawn(pool.Spawn("crateHit", crate.transform.position, crate.transform.rotation), 2f);
            MasterAudio.PlaySound3DAtTransformAndForget("waterSplash", crate.transform, 1f);
            MasterAudio.PlaySound3DAtTransformAndForget("crateHit", crate.transform, 1f);
            MasterAudio.PlaySound3DAtTransformAndForget("explosion2", crate.transform, 1f);
            GetRandomReward();
            pool.Despawn(crate.transform);
        }

        void GetRandomReward()
        {
            // The int Range excludes its upper bound, so every index of randomItems can be picked.
            // The list must not be empty.
            BI item = randomItems[Random.Range(0, randomItems.Count)];

            // Quality is 50 to 99 and quantity is 2 to 8, since both bounds are exclusive at the
            // top.
            InventoryItem invItem = new InventoryItem()
            {
                Item = item,
                SimpleQuality = UnityEngine.Random.Range(50, 100),
                Quantity = UnityEngine.Random.Range(2, 9),
            };

            if (playerInventory != null)
            {
                playerInventory.ActiveInventory.Add(invItem.Item, invItem.SimpleQuality, invItem.Quantity);
                EventHandler.ExecuteEvent("ShowHint", new HintData()
                {
                    instant = true,
                    message = "PICKED UP " + invItem.Quantity.ToString() + " " + invItem.Item.ItemName + "s",
                    timeShown = 2f,
                });
            }
        }

        public void OnFishHit(TrippyFish trippyFish)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("waterSplash", trippyFish.transform, 1f);

            // Green (Good) fish count toward completion, red (Bad) fish take 10 seconds off
            // totalTime, and yellow (Time) fish add 10 seconds.
            if (trippyFish.state == TrippyFish.State.Good)
            {
                curCount++;
                MasterAudio.PlaySound3DAtTransformAndForget("dolphinGood", dolphin.transform, 1f);
            }
            else if (trippyFish.state == TrippyFish.State.Bad)
            {
                totalTime -= 10f;
                MasterAudio.PlaySound3DAtTransformAndForget("dolphinBad", dolphin.transform, 1f);
            }
            else
            {
                totalTime += 10f;
                MasterAudio.PlaySound3DAtTransformAndForget("dolphinTime", dolphin.transform, 1f);
            }

            if (fish.Contains(trippyFish))
            {
                fish.Remove(trippyFish);
            }

            // The despawn is delayed by 4 seconds so the fish's hit particles can play.
            pool.Despawn(trippyFish.transform, 4f);

            // Each hit schedules its own completion check half a second later.
            SchedulerBase.Schedule(.5f, CompleteCheck);
        }

        void CompleteCheck()
        {
            if (reqCount <= curCount)
            {
                StopEvent(true);
            }
        }

        public Vector3 GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            // Picks a uniform point in a box of the collider's size, centred on the collider
            // transform's origin, and converts it to world space.
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );

            return boxCollider.transform.TransformPoint(point);
        }

        /// <summary>
        /// With a 70% chance, the base reward and a crab effect appear 0.8 seconds later and the
        /// reward is detached and marked dropped. The method always returns null.
        /// </summary>
        public override BO SpawnRandomReward(Vector3 atPosition)
        {
            if (Random.Range(0f, 1f) < .7f)
            {
                SchedulerBase.Schedule(.8f, () =>
                {
                    Transform clone2 = pool.Spawn("crabReward", atPosition, Quaternion.identity);
                    pool.Despawn(clone2, 3f);
                    BO bobj = base.SpawnRandomReward(atPosition);
                    bobj.transform.SetParent(null);
                    bobj.IsDropped = true;
                    bobj.IsPickedUp = false;
                });
            }

            return null;
        }
    }
}
