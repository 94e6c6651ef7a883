/*
 * Action that picks a random available counter from the shared shop's display manager. It fails
 * only when the shop or manager is missing. With no free counter it clears the counter and still
 * succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;

[TaskCategory("Weed")]
public class GetCounter : Action
{
	public SharedShop shop;
	public SharedCounter counter;

    public override TaskStatus OnUpdate()
    {
        if(shop.Value == null || shop.Value.DisplayManager == null)
        {
            return TaskStatus.Failure;
        }

        var counters = shop.Value.DisplayManager.AvailableCounters;
        if(counters.Count > 0)
        {
            // The integer Random.Range excludes its maximum, so the index stays within 0..Count-1.
            counter.Value = counters[Random.Range(0, counters.Count)];
            return TaskStatus.Success;
        }
        else
        {
            counter.Value = null;
            return TaskStatus.Success;
        }
    }
}
