/*
 * Action that stores a fixed inventory item, set in the inspector, into a shared inventory item
 * variable and then succeeds.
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
    public class SetInventoryItem : Action
    {
        public SharedInventoryItem inventoryItem;
        public almost.InventoryItem newInventoryItem;

        public override TaskStatus OnUpdate()
        {
            // Assigning a null newInventoryItem clears the shared variable, which makes
            // IsGotConsumable on the same variable fail.
            inventoryItem.Value = newInventoryItem;
            return TaskStatus.Success;
        }
    }

}
