/*
 * Conditional that compares a customer state held in a shared variable with the state picked in
 * the inspector, and succeeds only on an exact match.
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
    public class IsCustomerState : Conditional
    {
        public almost.NPCCustomer.State requiredState;
        public SharedCustomerState customerState;
        public override TaskStatus OnUpdate()
        {
            // The shared value is read on every update, so a write made earlier in the same tick,
            // such as by SetCustomerState on the same variable, is seen at once.
            if (customerState.Value == requiredState) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
