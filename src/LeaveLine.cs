/*
 * Behavior tree action that removes the customer NPC from the line of the shop in the shared shop
 * variable. It succeeds even when there is no customer or shop.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
[TaskDescription("Leaves Line")]
public class LeaveLine : Action
{
    public SharedShop shop;

    private NPCCustomer customer;

    public override void OnStart()
    {
        base.OnStart();
        customer = gameObject.GetCachedComponent<NPCCustomer>();
    }

    public override TaskStatus OnUpdate()
    {
        if (customer != null && shop.Value != null)
        {
            shop.Value.LeaveLine(customer);
        }
        return TaskStatus.Success;
    }
}
