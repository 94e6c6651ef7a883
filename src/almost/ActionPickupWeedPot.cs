/*
 * Picks up the pot that holds a weed plant instead of the plant itself. Half a second later it
 * hides the HUD inventory and has the player interact with the pot.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;

namespace almost
{
    //-----------
    //ACTIONS
    //-----------

    [CreateAssetMenu(menuName = "InteractActions/PickupWeedPot")]
    public class ActionPickupWeedPot : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            // Availability comes from the pot's movable component, not the plant's.
            return ((bo as WeedObject) != null && (bo as WeedObject).Pot.m_Movable.CanStart(player));
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
            if (m_Locomotion != null)
            {
                PickupObject pickup = m_Locomotion.GetAbility<PickupObject>();
                if (pickup != null && bo is WeedObject) {
                    pickup.StartAbility((bo as WeedObject).Pot.gameObject);
                    // Scheduled 0.5 s after the pickup starts, so the pot interaction follows the
                    // pickup instead of running in the same frame; the lambda still reads bo when
                    // it fires.
                    SchedulerBase.Schedule(0.5f, () =>
                    {
                        Singleton<UI>.Instance.HudInventory.Hide();
                    (bo as WeedObject).Pot.Interact(player); });
                }
            }
        }
    }
}
