/*
 * Conditional that succeeds when this agent's NPCStaff component exists and its data marks the
 * staff member as hired.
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
    public class IsHired : Conditional
    {
        private almost.NPCStaff staff;
        public override void OnAwake()
        {
            // Found once on awake, when the tree is first set up, rather than on each start.
            if (staff == null) staff = gameObject.GetComponent<almost.NPCStaff>();
        }
        public override TaskStatus OnUpdate()
        {
            // A missing component yields Failure before Data is read.
            if (staff == null || !staff.Data.isHired) return TaskStatus.Failure;
            else return TaskStatus.Success;
        }
    }

}
