/*
 * Conditional that caches this agent's NPCCustomer on start and then returns Failure on every
 * update, reading neither the component nor merchObject.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using almost;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Weed")]
    public class IsStealMerch : Conditional
    {
        public SharedGameObject merchObject;
        private NPCCustomer npc;
        public override void OnStart()
        {
            base.OnStart();
            if (npc == null) npc = gameObject.GetCachedComponent<NPCCustomer>();
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Failure;
        }
    }

}
