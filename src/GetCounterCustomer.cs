/*
 * Behavior tree action that copies the shared counter's current customer into the customer
 * variable, succeeding only when staff, counter and customer all exist.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;

public class GetCounterCustomer : Action
{
    public SharedCounter counter;
    public SharedGameObject customer;

    private NPCStaff staff;




    public override void OnStart()
    {
        if (staff == null)
        {
            staff = GetComponent<NPCStaff>();
        }
    }

    public override TaskStatus OnUpdate()
    {
        if(staff == null || counter.Value == null)
        {
            return TaskStatus.Failure;
        }
        // Clears the shared customer here so it never keeps an earlier customer; a missing staff
        // or counter leaves it untouched.
        if (counter.Value.currentCustomer == null)
        {
            customer.Value = null;
            return TaskStatus.Failure;
        }
        customer.Value = counter.Value.currentCustomer.gameObject;
        return TaskStatus.Success;
    }


}
