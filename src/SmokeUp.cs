/*
 * Behavior tree action in which a staff NPC smokes the first joint in its StaffInventory. It
 * succeeds if a joint is found and fails otherwise. OnStart resolves the staff and inventory, then
 * reads the skill and Stoned values.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;

public class SmokeUp : Action
{	
	public SharedInventoryItem consumable;
	public Stat.Type skillType;
	NPCStaff staff;
	StaffInventory inventory;
	int skill = 0;
	int stoned;

	void InitStaff() {

		if (staff == null)
			staff = GetComponent<NPCStaff>();
		
		if (inventory == null)
			inventory = GetComponent<StaffInventory>();


		skill = (staff.npcData as StaffData).GetSkillValue(skillType);
		stoned = staff.Data.GetStat(Stat.Type.Stoned).value;
	}

	public override void OnStart() {

		base.OnStart();
		InitStaff();
	}


	public override TaskStatus OnUpdate() {

		List<InventoryItem> inv = FilterJoints(inventory.Inventory);

		if (inv.Count > 0)  {
		
			staff.Smoke(inv[0]);

			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}

	public virtual List<InventoryItem> FilterJoints(List<InventoryItem> inventory) {

		// An entry counts when its quantity is above zero and its item is a JointItem. Overriding
		// this method changes what the action smokes.
		return inventory.FindAll(s => s.quantity > 0 && (s.Item as JointItem) != null);
	}
}
