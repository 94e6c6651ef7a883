/*
 * Uses the carried consumable with the lighter item. It can start while a carried, non-thrown
 * object has an IConsumable that CanConsume allows and PromoteJoints is not active. On start it
 * force-equips the lighter through each ForceEquip ability and starts every Use ability 0.1 s
 * later. On stop it cancels a pending start, stops all Use abilities and force-unequips the
 * lighter half a second later. A new start within that half second cancels the unequip, so the
 * lighter stays in hand.
 */
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Items;
using System.Linq;


namespace almost
{
    public class SmokeSomething : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        public ItemType lighter;
        /// <summary>
        /// Resolved once in Awake. If no child Item matches, it stays null and both the equip and
        /// unequip steps are skipped.
        /// </summary>
        private Item lighterItem;
        private ForceEquip[] forceEquips;
        private CarryObject carryAbility;
        private PromoteJoints promote;
        private Opsive.Shared.Game.ScheduledEventBase scheduledUseEvent;
        private Opsive.Shared.Game.ScheduledEventBase scheduledUnequip;

        public override void Awake()
        {
            base.Awake();

            forceEquips = GetAbilities<ForceEquip>();
            carryAbility = GetAbility<CarryObject>();
            promote = GetAbility<PromoteJoints>();
            lighterItem = GetLighterItem();

        }

        private Item GetLighterItem()
        {
            // Takes the first child Item whose identifier ID equals lighter.ID.
            return m_CharacterLocomotion.GetComponentsInChildren<Item>().ToList().FirstOrDefault(i => i.ItemIdentifier.ID == lighter.ID);
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }

            if (carryAbility.isCarryingObject && carryAbility.m_Movable != null && !carryAbility.m_Movable.isThrowing && carryAbility.m_Movable.m_GameObject.GetComponent<IConsumable>() != null
                && carryAbility.m_Movable.m_GameObject.GetComponent<IConsumable>().CanConsume()
                )
            {
                // PromoteJoints may be absent, and only an active one blocks.
                if (promote == null || !promote.IsActive)
                    return true;
            }

            return false;
        }

        protected override void AbilityStarted()
        {
            if (scheduledUnequip != null) { SchedulerBase.Cancel(scheduledUnequip); scheduledUnequip = null; }

            if (lighterItem != null)
            {
                foreach (var forceEquip in forceEquips)
                {
                    forceEquip.ForceEquipItem(lighterItem);
                }
            }

            // Use starts 0.1 s after the force-equip request instead of in the same frame.
            scheduledUseEvent = Opsive.Shared.Game.SchedulerBase.Schedule(0.1f, () => { StartUse(true); });

            base.AbilityStarted();

        }

        private void StartUse(bool isStart)
        {
            // Looks up every Use ability on each call, with no action-ID filter, so all of them
            // start or stop together.
            var uses = GetAbilities<Use>();
            foreach (var u in uses)
            {
                if (isStart)
                    u.StartAbility();
                else
                    u.StopAbility(true);
            }
        }

        public override void WillTryStopAbility()
        {


            base.WillTryStopAbility();
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            if (scheduledUseEvent != null)
            {
                SchedulerBase.Cancel(scheduledUseEvent);
                scheduledUseEvent = null;
            }
            // The forced stop of every Use runs even if the scheduled start never fired.
            StartUse(false);
            scheduledUnequip = Opsive.Shared.Game.SchedulerBase.Schedule(0.5f, () => { UnequipLighter(); });


        }

        private void UnequipLighter()
        {
            var unequips = GetAbilities<ForceEquip>();

            if (lighterItem != null)
            {
                foreach (var forceEquip in unequips)
                {
                    forceEquip.ForceUnequipItem(lighterItem, false);
                }
            }
        }
    }
}
