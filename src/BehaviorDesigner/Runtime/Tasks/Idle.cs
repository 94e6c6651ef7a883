/*
 * Action that never finishes by itself: each update reports Running, so the tree stays on this
 * task until a conditional abort or an interruption ends it.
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
    [TaskDescription("Returns a TaskStatus of running. Will only stop when interrupted or a conditional abort is triggered.")]
    [TaskIcon("{SkinColor}IdleIcon.png")]
    public class Idle : Action
    {
        public override TaskStatus OnUpdate()
        {
            // Running makes the parent keep ticking this task on later frames instead of moving on
            // to the next task.
            return TaskStatus.Running;
        }
    }

}
