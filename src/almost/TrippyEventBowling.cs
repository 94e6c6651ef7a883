/*
 * Bowling variant: the player must be driving a wheelchair. Every NPC hit is reported through
 * "OnNPCHit". Hitting a customer from the required group counts toward the target, knocks out a
 * pin and adds the customer's product to the player's inventory. Any other hit takes one away. The
 * run succeeds once the count reaches reqCount. Leaving the wheelchair counts as an interruption,
 * which the timer turns into a failure.
 */
namespace almost {
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using UnityEngine;
    using DarkTonic.MasterAudio;

    public class TrippyEventBowling : TrippyEvent {

        public NPCGroup.GroupType reqGroup;
        private int streak;
        private PlayerInventory playerInventory;

        /// <summary>
        /// Replaces the #Q# marker with the hits still needed, for example reqCount 8 and curCount
        /// 3 give "5".
        /// </summary>
        public override string Description { get { return base.Description.Replace("#Q#", (reqCount - curCount).ToString()); } }

        public override bool CanShowHint(StrainItem strain, float high) {
            return base.CanShowHint(strain, high) && PlayerInZone;
        }

        public override bool CanShowTrigger(StrainItem strain, float high) {
            return base.CanShowTrigger(strain, high) && PlayerInZone && IsPlayerInWheelchair;
        }

        private bool IsPlayerInWheelchair {
            get {
                if (player != null) {
                    var drives = player.GetAbilities<DriveV2>();
                    for (int i = 0; i < drives.Length; i++) {
                        // Only an active drive ability whose object id is the wheelchair counts.
                        if (drives[i].ObjectID == (int)ObjectIdentifier.OBJECT_ID_WHEELCHAIR && drives[i].IsActive) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// TrimmyEvent's TimerRoutine checks this each second, so stepping out of the wheelchair
        /// fails the run, but only while a timer is running.
        /// </summary>
        public override bool WasInterrupted { get { return !IsPlayerInWheelchair; } }

        public override void StartEvent() {
            base.StartEvent();
            // The second call repeats the base reset and also zeroes streak through the override.
            CalculateRequirements();
        }
        public override void OnStart() {

            // Registered here and unregistered in OnStop, so hits only count during a run.
            EventHandler.RegisterEvent<NPC, Vector3, Vector3, float>("OnNPCHit", OnNPCHit);
            playerInventory = player.gameObject.GetCachedComponent<PlayerInventory>();
            base.OnStart();
        }

        public override void OnStop(bool isSuccess) {
            // This also stops the base TimerRoutine.
            StopAllCoroutines();
            EventHandler.UnregisterEvent<NPC, Vector3, Vector3, float>("OnNPCHit", OnNPCHit);
            base.OnStop(isSuccess);
        }

        public override void CalculateRequirements() {
            base.CalculateRequirements();
            streak = 0;
        }

        private void OnNPCHit(NPC npc, Vector3 pos, Vector3 dir, float force) {
            if (npc is NPCCustomer) {
                var customer = npc as NPCCustomer;
                if (customer.Group.groupType == reqGroup) {
                    OnRight(customer);
                    SpawnPin(customer, pos, dir, force);
                } else {
                    OnWrong(npc);
                }
            } else {
                OnWrong(npc);
            }
        }

        private void OnRight(NPCCustomer npc) {
            curCount++;
            streak++;

            // The completion check runs half a second later; if the run has already ended,
            // StopEvent returns at once because IsActive is false.
            SchedulerBase.Schedule(0.5f, CompleteCheck);
        }

        private void CompleteCheck() {
            UpdateNotificationData();
            if (curCount >= reqCount) {
                StopEvent(true);
            }
        }

        private void SpawnPin(NPCCustomer npc, Vector3 pos, Vector3 dir, float force) {

            var rb = pool.Spawn("BowlingPin", npc.transform.position, npc.transform.rotation).gameObject.GetCachedComponent<Rigidbody>();
            // Impulse of 10 from the player's position with radius 10 and an upward modifier of 1
            // throws the pin away from the player.
            rb.AddExplosionForce(10, player.transform.position, 10, 1, ForceMode.Impulse);

            if (npc.purchaseData != null && npc.purchaseData.Product != null) {
                var product = npc.purchaseData.Product;
                if (playerInventory != null) {
                    // The product goes to the active inventory with its quality and quantity;
                    // strain items show grams in the hint, other items show only the name.
                    playerInventory.ActiveInventory.Add(product.Item, product.SimpleQuality, product.Quantity);
                    if (product.Item is StrainItem) {
                        EventHandler.ExecuteEvent("ShowHint", new HintData {
                            instant = true,
                            message = "PICKED UP " + product.Quantity.ToString() + "G. OF " + product.Item.ItemName,
                            timeShown = 1.5f
                        });
                    } else {
                        EventHandler.ExecuteEvent("ShowHint", new HintData {
                            instant = true,
                            message = "PICKED UP A " + product.Item.ItemName,
                            timeShown = 1.5f
                        });
                    }
                }
            }
            npc.Despawn();
        }

        private void OnWrong(NPC npc) {
            // The count never drops below zero, so wrong hits at the start cost nothing.
            if (curCount > 0) {
                curCount--;
            }
            streak = 0;
        }
    }
}
