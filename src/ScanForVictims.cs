/*
 * Action that looks for an NPCCustomer within chaseDistance whose state matches requiredState,
 * optionally skipping finished ones. It stores the match's object as the target and fails when
 * none qualifies.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using almost;

public class ScanForVictims : Action
{
	public SharedGameObject targetVictim;
    public SharedFloat chaseDistance;
    public LayerMask objectLayerMask;

    public NPCCustomer.State requiredState;
    public bool unfinishedOnly;

    GameObject FindACustomer(){
        var results = Physics.OverlapSphere(transform.position, chaseDistance.Value, objectLayerMask);
        
        if(results != null){

            for (int i = 0; i < results.Length; i++)
            {
                // The customer is read from the collider's attached rigidbody, so colliders
                // without one are ignored.
                if(results[i].attachedRigidbody == null) continue;
                var victim = results[i].attachedRigidbody.gameObject.GetCachedComponent<NPCCustomer>();
                if(victim == null) continue;

                if(victim.state == requiredState)
                {
                    if(unfinishedOnly && victim.isFinished) continue;
                    // The first match in overlap order wins, which is not necessarily the nearest.
                    return victim.gameObject;
                }
            }
        }
        return null;
    }

    public override TaskStatus OnUpdate()
    {
        targetVictim.Value = FindACustomer();

        if(targetVictim.Value != null)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
