/*
 * Action that adds this object's NPCCustomer to the shared shop's line, or removes it when
 * isGetInLine is false, then succeeds. It fails only when no shop is set.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using almost;

[TaskCategory("Weed")]
public class GetInLine : Action
{
	public SharedShop shop;
    public bool isGetInLine;

    NPCCustomer customer;

    public override void OnStart()
    {
        base.OnStart();
        // The customer is looked up again on every start rather than cached once.
        customer = gameObject.GetCachedComponent<NPCCustomer>();
    }

    public override TaskStatus OnUpdate()
    {
        if(shop.Value == null)
        {
            return TaskStatus.Failure;
        }

        if(isGetInLine)
        {
            shop.Value.GetInLine(customer);
        }
        else
        {
            shop.Value.LeaveLine(customer);
        }
        

        return TaskStatus.Success;
    }
}
