/*
 * Action that either claims a place from the shared shop for this object's NPCCustomer or releases
 * the one it holds, keeping the placemat variable in step. Claiming succeeds at once if a placemat
 * is already held and fails when the shop offers no place. Releasing succeeds whenever the shop
 * and customer exist.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;
using almost;

[TaskCategory("Weed")]
public class GetPlacemat : Action
{
	public SharedShop shop;
    public SharedGameObject placemat;
    public bool isClaim;

    NPCCustomer customer;

    public override void OnStart()
    {
        base.OnStart();
        if(customer == null)
            customer = gameObject.GetCachedComponent<NPCCustomer>();
    }

    public override TaskStatus OnUpdate()
    {
        if(shop.Value == null || customer == null)
        {
            return TaskStatus.Failure;
        }

        if(isClaim)
        {
            if(placemat.Value != null)
            {
                return TaskStatus.Success;
            }

            var place = shop.Value.GetPlace(customer);
            if(place != null)
            {
                // ClaimSpot runs before the object is published, so the placemat variable names a
                // spot already claimed.
                place.ClaimSpot(customer);
                placemat.Value = place.gameObject;
                return TaskStatus.Success;
            }
            else
            {
                placemat.Value = null;
                return TaskStatus.Failure;
            }
        }
        else
        {
            if(placemat.Value != null)
            {
                // The release goes through the placemat's LineObject. Without one, the variable is
                // still cleared.
                var line = placemat.Value.GetCachedComponent<LineObject>();
                if(line != null)
                {
                    line.LeaveSpot(customer);
                }
                placemat.Value = null;
            }
            
            return TaskStatus.Success;
        }
    }
}
