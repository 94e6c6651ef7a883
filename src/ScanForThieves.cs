/*
 * Behavior tree action that picks an NPC to chase and stores it in targetCriminal. On a hit it
 * sets chaseSpeed to twice movementSpeed, lowers the staff's Stoned stat by five and succeeds.
 * Otherwise it clears the target and fails. OnStart needs an NPCStaff on the object.
 */
using UnityEngine;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;
public class ScanForThieves : Action
{
	public SharedGameObject targetCriminal;
	public SharedFloat movementSpeed;
	public SharedFloat chaseSpeed;
	public SharedFloat chaseDistance;
	public LayerMask objectLayerMask;
	public Stat.Type skillType;
	NPCStaff staff;
	StaffInventory inventory;
	int skill = 0;
	int stoned;

	void InitStaff() {
	
		if (staff == null)
			staff = gameObject.GetCachedComponent<NPCStaff>();
	
		if (inventory == null)
			inventory = gameObject.GetCachedComponent<StaffInventory>();

		skill = (staff.npcData as StaffData).GetSkillValue(skillType);
		stoned = staff.Data.GetStat(Stat.Type.Stoned).value;
	}

	public override void OnStart() {

		base.OnStart();
		InitStaff();
	}

	void CalculateEfficiency() {
	}	

	public override TaskStatus OnUpdate() {

		CalculateEfficiency();
		GameObject target = FindCriminals();
	
		if (target != null) {

			targetCriminal.Value = target;
			chaseSpeed.Value = movementSpeed.Value * 2f;

			staff.UpdateStat(Stat.Type.Stoned, -5, false, true);

			return TaskStatus.Success;
		}

		targetCriminal.Value = null;
		return TaskStatus.Failure;
	}

	GameObject FindCriminals() {
		
		// The search radius is a third of chaseDistance, held between 3 and 20. A chaseDistance of
		// 30 gives 10, 6 gives 3, and 90 gives 20.
		Collider[] objectsInRange = Physics.OverlapSphere(transform.position, Mathf.Clamp(chaseDistance.Value/3, 3, 20), objectLayerMask);
				
		if (objectsInRange != null) {

			for (int i = 0; i < objectsInRange.Length; i++) {

				if (objectsInRange[i].attachedRigidbody == null)
					continue;

				NPC npc = objectsInRange[i].attachedRigidbody.gameObject.GetCachedComponent<NPC>();

				if (npc != null) {

					// A non-customer NPC counts when its state is Stealing or Harrasing. An
					// NPCGangsta counts in any state. Customers are handled below instead.
					if (!npc.isFinished && !(npc is NPCCustomer) &&
						 ( npc.state == NPCCustomer.State.Stealing || npc.state == NPCCustomer.State.Harrasing || npc is NPCGangsta)) {
						return npc.gameObject;
					}

					NPCCustomer customer = npc as NPCCustomer;

					if (customer != null) {
						
						// A customer counts only when it has a deal and its purchase data is
						// marked stolen.
						if (customer.deal != null && customer.purchaseData != null && customer.purchaseData.stolen)
							return customer.gameObject;
					}				
				}
			}
		}

		return null;
	}
}
