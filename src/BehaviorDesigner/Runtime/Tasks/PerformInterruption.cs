/*
 * Action that tells each Interrupt task in its list to stop at once with Success or Failure,
 * chosen by a shared flag, and then succeeds itself.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Perform the actual interruption. This will immediately stop the specified tasks from running and will return success or failure depending on the value of interrupt success.")]
    [TaskIcon("{SkinColor}PerformInterruptionIcon.png")]
    public class PerformInterruption : Action
    {
        [Tooltip("The list of tasks to interrupt. Can be any number of tasks")]
        public Interrupt[] interruptTasks;
        [Tooltip("When we interrupt the task should we return a task status of success?")]
        public SharedBool interruptSuccess;

        public override TaskStatus OnUpdate()
        {
            // interruptTasks must be assigned before running; OnReset sets it to null, so an
            // unassigned list would throw here.
            for (int i = 0; i < interruptTasks.Length; ++i)
            {
                // Every listed task gets the same status; the flag is read again for each one.
                interruptTasks[i].DoInterrupt(interruptSuccess.Value ? TaskStatus.Success : TaskStatus.Failure);
            }
            // This task succeeds no matter which status was passed to the interrupted tasks.
            return TaskStatus.Success;
        }

        // Reset the public variables.
        public override void OnReset()
        {
            interruptTasks = null;
            // Turns the flag off, so interrupted tasks default to Failure.
            interruptSuccess = false;
        }
    }
}
