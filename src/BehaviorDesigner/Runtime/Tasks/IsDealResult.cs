/*
 * Conditional that compares a deal result held in a shared variable with the result picked in the
 * inspector, and succeeds only when the two are equal.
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
    public class IsDealResult : Conditional
    {
        public almost.NPCCustomer.DealResult requiredResult;
        public SharedDealResult dealResult;
        public override TaskStatus OnUpdate()
        {
            // Read fresh each update, so any other value than requiredResult, including one not
            // yet set, gives Failure.
            if (dealResult.Value == requiredResult) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
