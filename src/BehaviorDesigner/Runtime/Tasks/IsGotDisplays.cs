/*
 * Conditional that succeeds when the shared display list contains at least one display.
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
    public class IsGotDisplays : Conditional
    {
        public SharedDisplayList displays;
        public override TaskStatus OnUpdate()
        {
            // The list itself has to be assigned; this checks only its count.
            if (displays.Value.Count > 0) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
