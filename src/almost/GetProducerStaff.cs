/*
 * Picks a random display for a staff NPC and stores it in the shared display variable. Each update
 * queries the shop's DisplayManager again, trying GetDisplaysForStaff(true) first and then the
 * false query. It fails only when both lists are empty or the staff has no shop.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace almost
{
	public class GetProducerStaff : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject display;

		private NPCStaff staff;

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			if (staff == null)
			{
				staff = GetComponent<NPCStaff>();
			}
		}

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (staff == null || staff.shop == null)
			{
				return TaskStatus.Failure;
			}
			var displays = staff.shop.DisplayManager.GetDisplaysForStaff(true);
			if (displays.Count < 1)
			{
				displays = staff.shop.DisplayManager.GetDisplaysForStaff(false);
				if (displays.Count < 1)
				{
					return TaskStatus.Failure;
				}
			}
			// Random.Range(0, Count) excludes Count, so every index it can return is valid.
			display.Value = displays[UnityEngine.Random.Range(0, displays.Count)].gameObject;
			return TaskStatus.Success;
		}
	}
}
