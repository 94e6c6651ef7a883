/*
 * Conditional that asks the SimpleBrain singleton whether this agent's NPCCustomer should steal,
 * turning the answer into Success or Failure.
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
    public class IsSteal : Conditional
    {
        private NPCCustomer npc;
        public override void OnStart()
        {
            base.OnStart();
            // Cached on the first start and kept across later restarts of the task.
            if (npc == null) npc = gameObject.GetCachedComponent<NPCCustomer>();
        }

        public override TaskStatus OnUpdate()
        {
            // The decision lives entirely in SimpleBrain; this task only relays it.
            if (Singleton<SimpleBrain>.Instance.IsSteal(npc)) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
