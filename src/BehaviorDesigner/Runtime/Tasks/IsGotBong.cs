/*
 * Conditional that succeeds when this agent's NPCCustomer reports it has a bong, reading the flag
 * fresh on every update.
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
    public class IsGotBong : Conditional
    {
        private almost.NPCCustomer npc;
        public override void OnStart()
        {
            base.OnStart();
            if (npc == null) npc = gameObject.GetCachedComponent<almost.NPCCustomer>();
        }

        public override TaskStatus OnUpdate()
        {
            // Relies on OnStart having found an NPCCustomer; the flag itself is kept and changed
            // by the customer component.
            if (npc.IsGotBong) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
