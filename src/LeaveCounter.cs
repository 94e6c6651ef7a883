/*
 * Action that tells the held counter this object's NPCCustomer is leaving and then clears the
 * shared counter. With no counter it just clears the variable and succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
[TaskDescription("Frees The Counter (if occupied).")]
public class LeaveCounter : Action
{
	public SharedCounter counter;

    NPCCustomer customer;

    public override void OnStart()
    {
        base.OnStart();
        if(customer == null)
            customer = GetComponent<NPCCustomer>();
    }

    public override TaskStatus OnUpdate()
    {
        // A missing customer fails before anything is released, so the counter variable stays set.
        if(customer == null)
        {
            return TaskStatus.Failure;
        }

        if(counter.Value != null)
        {
            counter.Value.OnLeaveCounter(customer);
        }
        
        counter.Value = null;
        
        return TaskStatus.Success;
    }

    public override void OnReset()
    {
        
    }
}
