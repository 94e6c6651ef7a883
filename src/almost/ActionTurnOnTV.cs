/*
 * Interaction asset that toggles a TV object. It is offered only for TVs that are off or not in
 * use, and starting it inverts the TV's current power state.
 */
using almost;
using DG.Tweening;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/TurnOnTV")]
    public class ActionTurnOnTV : ActionBO
    {
        TVObject tv;

        public override bool IsAvailable(GameObject player, BO bo)
        {
            // Cached here; StartAction reads the TV from its own argument.
            tv = bo as TVObject;
            // Blocks the action for non-TV targets and for a TV that is both on and in use; a TV
            // that is on but idle can still be switched off.
            if (tv == null || (tv.IsOn && tv.isInUse))
            {
                return false;
            }
            return base.IsAvailable(player, bo);
        }

        public override string actionMessage
        {
            get
            {
                return "TURN ON/OFF";
            }
        }

        public override void StartAction(GameObject player, BO bo)
        {
            TVObject tv = bo as TVObject;
            if(tv != null)
            {
                tv.TurnTVOn(!tv.IsOn);
            }
        }
    }
}
