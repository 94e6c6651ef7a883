/*
 * Conditional that succeeds when the shared inventory item exists and refers to an actual item, so
 * an empty slot with no item counts as nothing held.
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
    [TaskCategory("Weed")]
    public class IsGotConsumable : Conditional
    {
        public SharedInventoryItem consumable;
        public override TaskStatus OnUpdate()
        {
            // Checks the wrapper first, so a null shared value fails before Item is read.
            if(consumable.Value != null && consumable.Value.Item != null) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
