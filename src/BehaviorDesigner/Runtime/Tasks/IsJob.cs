/*
 * Conditional that succeeds when this agent's NPCStaff is currently assigned the job type chosen
 * in the inspector.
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
    public class IsJob : Conditional
    {
        public almost.Stat.Type requiredJob;
        private almost.NPCStaff staff;

        public override void OnAwake()
        {
            // Looked up once on awake; with no NPCStaff the field stays null.
            if (staff == null) staff = gameObject.GetComponent<almost.NPCStaff>();
        }

        public override TaskStatus OnUpdate()
        {
            // No staff component means no job, so the check fails.
            if (staff == null) return TaskStatus.Failure;
            if (staff.Job == requiredJob) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }
}
