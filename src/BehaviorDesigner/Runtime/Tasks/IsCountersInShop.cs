/*
 * Conditional that succeeds only when the shop in a shared variable exists, has a display manager,
 * and that manager lists at least one existing counter.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class IsCountersInShop : Conditional
    {
        public SharedShop shop;
        public override TaskStatus OnUpdate()
        {
            // The && checks run left to right, so a missing shop or display manager gives Failure
            // before ExistingCounters is read.
            if (shop.Value != null && shop.Value.DisplayManager != null && shop.Value.DisplayManager.ExistingCounters.Count > 0) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }
}
