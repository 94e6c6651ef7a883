/*
 * Offers a fixed sample item, assigned in the editor, to the customer in targetGO instead of
 * drawing from a staff inventory. It succeeds when the customer is outside the shop and not at the
 * register, or when OnSampleGot accepts the item. Otherwise it releases the customer if this
 * object holds the interaction, and fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class GiveSampleSanta : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetGO;
		public InventoryItem sample;
		NPCCustomer customer;

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			base.OnStart();
			if (targetGO.Value != null)
            {
				customer = targetGO.Value.GetCachedComponent<NPCCustomer>();
			}
		}
		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (customer == null || customer.isFinished)
            {
				return TaskStatus.Failure;
            }
			if ((!customer.InShop && customer.state != NPCCustomer.State.AtRegister)
				|| customer.OnSampleGot(sample))
            {
				return TaskStatus.Success;
            } else
            {
				// Only the object holding the interaction releases the customer, so another NPC's
				// interaction is left intact.
				if (customer.InteractedBy == gameObject)
				{
					customer.Interact(null);
				}
				return TaskStatus.Failure;
			}
        }
	}
}
