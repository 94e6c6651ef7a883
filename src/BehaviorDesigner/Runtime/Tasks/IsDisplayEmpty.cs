/*
 * Conditional that checks whether the display object in a shared GameObject still has a free
 * merchandise spot, succeeding when its stocked items are fewer than its spots.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using System;
using Object = System.Object;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class IsDisplayEmpty : Conditional
    {
        public SharedGameObject display;
        public override TaskStatus OnUpdate()
        {
            if (display.Value != null)
            {
                var d = display.Value.GetCachedComponent<almost.DisplayObject>();
                // A GameObject without a DisplayObject component counts as not empty.
                if (d == null) return TaskStatus.Failure;
                // For example, with 3 spots, 2 items gives Success and 3 gives Failure; a display
                // with 0 spots always fails because 0 >= 0.
                if (d.AvailableMerch.Count >= d.spots.Length) return TaskStatus.Failure;
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
