/*
 * Puts down a carried movable object by starting the character's drop ability.
 */
using Opsive.UltimateCharacterController.Character;
using UnityEngine;
using Opsive.Shared.Game;
namespace almost
{
    //-----------
    //ACTIONS
    //-----------

    [CreateAssetMenu(menuName = "InteractActions/PlaceObject")]
    public class ActionPlace : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            return (bo.m_Movable != null && bo.m_Movable.CanStop(player));
        }

        public override void StartAction(GameObject player, BO bo)
        {
            // Repeats the availability check, so a call for an object that cannot be put down
            // returns before the base action runs.
            if (!IsAvailable(player, bo))
                return;

            base.StartAction(player, bo);

            UltimateCharacterLocomotion cc = player.GetCachedComponent<UltimateCharacterLocomotion>();
            if (cc != null)
            {
                DropObject dropObject = cc.GetAbility<DropObject>();
                // The ability's own start check must also pass, or nothing is dropped.
                if (dropObject != null && dropObject.CanStartAbility())
                {
                    dropObject.StartAbility();
                }
            }
        }
    }
}
