/*
 * Behavior-tree action in which this object's NPCCustomer tries to take the counter in the shared
 * variable, and succeeds only when the counter accepts it.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using almost;

public class ClaimCounter : Action
{
    public SharedCounter counter;
    public SharedGameObject counterTarget;

    private NPCCustomer customer;

    public override void OnStart()
    {
        base.OnStart();
        if (customer == null) customer = gameObject.GetCachedComponent<NPCCustomer>();
    }

    public override TaskStatus OnUpdate()
    {
        if (counter.Value == null || customer == null)
        {
            return TaskStatus.Failure;
        }
        else
        {
            // The target is set before the claim, so it points at the counter even when
            // OnUseCounter refuses.
            counterTarget.Value = counter.Value.gameObject;
            if (counter.Value.OnUseCounter(customer))
            {
                return TaskStatus.Success;
            }
            else
            {
                // Clearing the shared counter on refusal means tasks that read it next see no
                // counter.
                counter.Value = null;
                return TaskStatus.Failure;
            }

        }
    }
}
