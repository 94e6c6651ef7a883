/*
 * Conditional that succeeds whenever the shared counter variable holds a counter, whatever state
 * that counter is in.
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
    /// No caching: each update reads the current shared value.
    /// </summary>
    public class IsGotCounter : Conditional
    {
        public SharedCounter counter;

        public override TaskStatus OnUpdate()
        {
            if (counter.Value != null) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
