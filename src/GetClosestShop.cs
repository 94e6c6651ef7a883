/*
 * Action that asks MI.Instance for the shop closest to this object, then stores that shop and the
 * position of its enter target, succeeding in one tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
public class GetClosestShop : Action
{
	public SharedShop shop;
	public SharedVector3 targetPosition;

    public override TaskStatus OnUpdate()
    {
        shop.Value = MI.Instance.GetClosestShop(transform.position);
        targetPosition.Value = shop.Value.structureController.enterTarget.transform.position;
        
        return TaskStatus.Success;
    }
}
