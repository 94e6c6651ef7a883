/*
 * Hands a customer a joint from the staff member's inventory as a free sample. OnStart reads the
 * skill and stoned values and resolves the customer from targetGO. OnUpdate lowers the staff's
 * Stoned stat, picks the joint with the lowest THC and offers it through OnSampleGot. The task
 * succeeds when the customer accepts, or when the customer is outside the shop and not at the
 * register. On failure, it releases the customer if this staff member holds the interaction.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class GiveSample : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetGO;
		public Stat.Type skillType;
		NPCStaff staff;
		StaffInventory inventory;
		NPCCustomer customer;
		int skill;
		int stoned;

		//------------------------------------------------------------------------------
		private void InitStaff()
        {
			if (staff == null)
			{
				staff = GetComponent<NPCStaff>();
			}
			if (inventory == null)
            {
				inventory = GetComponent<StaffInventory>();
            }
			// Skill and stoned are re-read on every start, so changes to the staff data take
			// effect on the next run.
			skill = (staff.npcData as StaffData).GetSkillValue(skillType);
			stoned = staff.Data.GetStat(Stat.Type.Stoned).value;
		}

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			base.OnStart();
			InitStaff();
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
			Deal deal = customer.wantedDeal;
			// Stoned drops by one on every attempt that gets past the customer check, whether or
			// not a sample is handed over.
			staff.UpdateStat(Stat.Type.Stoned, -1);
			List<InventoryItem> joints = FilterJoints(inventory.Inventory);
			if (joints.Count > 0)
            {
				// Ascending THC order puts the weakest joint at index 0.
				joints = joints.OrderBy(x => (x.Item as JointItem).THC).ToList();
				// The || stops at the first true operand, so a customer outside the shop and not
				// at the register counts as success without OnSampleGot being called.
				if ((!customer.InShop && customer.state != NPCCustomer.State.AtRegister)
					|| customer.OnSampleGot(joints[0]))
                {
					return TaskStatus.Success;
                } else
                {
					if (customer.InteractedBy == gameObject)
                    {
						customer.Interact(null);
                    }
					return TaskStatus.Failure;
                }
			} else
            {
				if (customer.InteractedBy == gameObject)
				{
					customer.Interact(null);
				}
				return TaskStatus.Failure;
            }
		}
		//------------------------------------------------------------------------------
		public virtual List<InventoryItem> FilterJoints(List<InventoryItem> inventory)
        {
			// Keeps entries with positive quantity whose item casts to JointItem; the as-cast
			// yields null for any other item type, which filters it out.
			return inventory.FindAll(s => s.quantity > 0 && (s.Item as JointItem) != null);
        }
        
	}
}
