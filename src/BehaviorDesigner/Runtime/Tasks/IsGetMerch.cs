/*
 * Conditional that asks the SimpleBrain singleton whether this agent's NPCCustomer should go and
 * get merchandise, passing that yes or no on as Success or Failure.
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
    public class IsGetMerch : Conditional
    {
        private NPCCustomer npc;
        public override void OnStart()
        {
            base.OnStart();
            // Looked up only when still null, so the component found on the first start is reused
            // every later time the task starts.
            if (npc == null) npc = gameObject.GetCachedComponent<NPCCustomer>();
        }

        public override TaskStatus OnUpdate()
        {
            if (Singleton<SimpleBrain>.Instance.IsGetMerch(npc)) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
