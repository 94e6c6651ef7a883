/*
 * Offers to add pots to a setup object. The setup must have data, must not be growing weed, must
 * not be in options mode and must have fewer pots than spots.
 */
using UnityEngine;


namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AddPots")]
    public class ActionAddPot : ActionShowInventory
    {
        public override bool IsAvailable(GameObject player, BO bo)
        {
            if (bo is SetupObject)
            {
                if ((bo as SetupObject).Data == null)
                    return false;
                // Example: with 3 spots and 3 pots the action is hidden, and with 2 pots it is
                // offered.
                return ((bo as SetupObject).Data != null && !(bo as SetupObject).IsGrowingWeed && (bo as SetupObject).Data.pots.Count < (bo as SetupObject).spots.Length && !(bo as SetupObject).OptionsMode);
            }
            
            return false;
        }

        public override void StartAction(GameObject player, BO bo)
        {
            base.StartAction(player, bo);
        }
    }
}
