/*
 * Action that writes the state chosen in the inspector into a shared customer state variable and
 * succeeds, so later conditionals reading that variable see the new state.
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
    [TaskCategory("Weed")]
    public class SetCustomerState : Action
    {
        public almost.NPCCustomer.State targetState;
        public SharedCustomerState customerState;

        public override TaskStatus OnUpdate()
        {
            // Overwrites any earlier state without checking it, and does so every time it runs.
            customerState.Value = targetState;
            return TaskStatus.Success;
        }
    }

}
