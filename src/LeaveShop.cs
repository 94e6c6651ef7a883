/*
 * Behavior tree action that clears the shared shop variable and succeeds, so later tasks reading
 * it see no shop.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
[TaskDescription("Leaves Shop")]
public class LeaveShop : Action
{
    public SharedShop shop;

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        shop.Value = null;
        return TaskStatus.Success;
    }
}
