/*
 * Conditional that compares a customer state with the state picked in the inspector, reading it
 * from the shared variable when one is assigned and otherwise from the NPCCustomer component on
 * this GameObject.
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
    public class IsState : Conditional
    {
        public almost.NPCCustomer.State requiredState;

        public SharedCustomerState state;

        private almost.NPCCustomer npc;

        public override void OnAwake()
        {
            // The component is fetched only when no shared variable is bound, since it is read
            // only in that case.
            if (state == null)
            {
                npc = gameObject.GetComponent<almost.NPCCustomer>();
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Same null test as in OnAwake, so npc is used here only when it was looked up.
            if (state == null)
            {
                if (npc.state == requiredState) return TaskStatus.Success;
                else return TaskStatus.Failure;
            }
            // A bound shared variable always takes precedence over the component's own state.
            if (state.Value == requiredState) return TaskStatus.Success;
            else return TaskStatus.Failure;
        }
    }

}
