/*
 * Interaction asset that begins or ends the character's UseObject ability on a target implementing
 * IUsableObject; the startUse flag sets the mode for each asset. IsAvailable stores the target so
 * the prompt text can include its item name, and StartAction finds the ability on the player's
 * locomotion component.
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
    [CreateAssetMenu(menuName = "InteractActions/UseObject")]
    public class ActionUseObject : ActionBO
    {
        public bool startUse = true;

        BO bo;
        public override string actionMessage
        {
            get
            {
                // Yields "Use " or "Stop Using " plus the item name, or just the verb with its
                // trailing space when no target has been checked yet.
                return (startUse ? "Use " : "Stop Using ") + (bo != null? bo.ItemName:"");
            }
        }

        public override bool IsAvailable(GameObject player, BO bo)
        {
            this.bo = bo;
            
            if(bo is IUsableObject)
            {
                if(startUse && (bo as IUsableObject).CanUse(player))
                {
                    return true;
                }

                // In stop mode the action is offered only while the object reports that it is in
                // use.
                if(!startUse && (bo as IUsableObject).isInUse)
                {
                    return true;
                }
            }

            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            UltimateCharacterLocomotion locomotion = player.GetCachedComponent<UltimateCharacterLocomotion>();
            if (locomotion != null)
            {
                UseObject obj = locomotion.GetAbility<UseObject>();
                if (obj != null)
                {
                    if (startUse)
                    {
                        obj.StartAbility(bo.gameObject);
                    }
                    else
                    {
                        obj.StopAbility();
                    }
                }
            }
        }
    }
}
