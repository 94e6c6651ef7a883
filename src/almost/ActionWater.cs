/*
 * Interaction asset that adds water either to a single weed object or to a setup object that is
 * growing weed, choosing the case by the target's type.
 */
using almost;

namespace almost
{
    using DG.Tweening;
    using Opsive.Shared.Game;
    using Opsive.Shared.Inventory;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Character.Abilities.Items;
    using Opsive.UltimateCharacterController.Traits;
    using UnityEngine;

    [CreateAssetMenu(menuName = "InteractActions/AddWater")]
    public class ActionWater : ActionBO
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            // actions can be more specifict than ShopItem
            if(bo is WeedObject && (bo as WeedObject).Data.waterRemaining < (bo as WeedObject).Pot.WaterCapacity/2f)
            {
                return true;
            }

            if(bo is SetupObject)
            {
                if ((bo as SetupObject).Data == null)
                {
                    return false;
                }

                // A setup needs loaded data, an active grow and a water component, and it must not
                // be in options mode.
                return (bo as SetupObject).IsGrowingWeed && (bo as SetupObject).WaterComponent != null && !(bo as SetupObject).OptionsMode;
            }

            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
            if(bo is WeedObject)
            {
                (bo as WeedObject).AddWater(true);
            }
            else if(bo is SetupObject)
            {
                (bo as SetupObject).AddWater();
            }
        }
    }
}
