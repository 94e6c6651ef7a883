/*
 * Conditional that succeeds whenever the shared shop variable holds a shop, without looking at its
 * contents.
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
    /// <summary>
    /// Unlike IsCountersInShop, an empty shop with no counters still passes here.
    /// </summary>
    [TaskCategory("Weed")]
    public class IsInShop : Conditional
    {
        public SharedShop shop;
        public override TaskStatus OnUpdate()
        {
            if (shop.Value != null) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
