/*
 * Behavior tree action that writes into targetCustomer the first customer within chaseDistance
 * that is roaming, not finished and has no LastSample. It succeeds when one is found.
 */
using UnityEngine;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;
public class ScanForCustomers : Action
{
	public SharedGameObject targetCustomer;
	public SharedFloat chaseDistance;
	public LayerMask objectLayerMask;
	NPCStaff staff;
	StaffInventory inventory;


	void InitStaff() {

		if (staff == null)
			staff = GetComponent<NPCStaff>();

		if (inventory == null)
			inventory = GetComponent<StaffInventory>();
	}
	public override void OnStart() {

		InitStaff();
	}

	GameObject FindACustomer()
	{
		// First look for customers around 
		Collider[] objectsInRange = Physics.OverlapSphere(transform.position, chaseDistance.Value, objectLayerMask);
				
		if (objectsInRange != null) {

			for (int i = 0; i < objectsInRange.Length; i++) {

				// The NPCCustomer is looked up on the attached Rigidbody's object, so colliders
				// without a Rigidbody are skipped.
				if (objectsInRange[i].attachedRigidbody == null)
					continue;

				NPCCustomer npc = objectsInRange[i].attachedRigidbody.gameObject.GetCachedComponent<NPCCustomer>();

				if (npc != null && !npc.isFinished && npc.state == NPCCustomer.State.Roaming && npc.LastSample == null) {
					return npc.gameObject;
				}
			}
		}
		return null;
	}

	public override TaskStatus OnUpdate() {

		// The target is overwritten on every update, so a failed scan also clears any earlier
		// customer.
		targetCustomer.Value = FindACustomer();
		
		return (targetCustomer.Value != null) ? TaskStatus.Success : TaskStatus.Failure;
	}
}
