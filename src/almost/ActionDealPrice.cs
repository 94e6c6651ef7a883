/*
 * Raises or lowers the price on a deal UI, in the direction set by positive, while that UI allows
 * price changes.
 */
using UnityEngine;

using Opsive.Shared.Game;
using Opsive.Shared.Events;

namespace almost
{
    [CreateAssetMenu(menuName = "InteractActions/AdjustDealPrice")]
    public class ActionDealPrice : ActionBase
    {
        public bool positive;

        public override bool IsAvailable(GameObject player, GameObject target)
        {
            // Unlike the BO actions, this checks the target's DealUI directly and does not call
            // the base check.
            if (target != null && target.GetCachedComponent<DealUI>() != null && target.GetCachedComponent<DealUI>().CanChangePrice)
            {
                return true;
            }
            return false;
        }

        public override void StartAction(GameObject player, GameObject target)
        {
            // The check runs here and again inside base.StartAction before the price changes.
            if (!IsAvailable(player, target)) return;
            base.StartAction(player, target);
            target.GetCachedComponent<DealUI>().IncreasePrice(positive);
        }
    }
}
