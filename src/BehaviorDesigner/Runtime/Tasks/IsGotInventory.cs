/*
 * Conditional that succeeds when this agent has an NPCStaff component and that component says it
 * has inventory.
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
    public class IsGotInventory : Conditional
    {
        private almost.NPCStaff staff;
        public override void OnStart()
        {
            // The component is looked up once when the task first starts and reused afterwards.
            if (staff == null) staff = gameObject.GetComponent<almost.NPCStaff>();
        }

        public override TaskStatus OnUpdate()
        {
            // A missing staff component gives Failure rather than an exception.
            if (staff == null || !staff.IsGotInventory()) return TaskStatus.Failure;
            else return  TaskStatus.Success;
        
        }
    }
}
