/*
 * Releases the shared counter for this staff member by calling LeaveCounterStaff on it. It
 * succeeds in every case, so a sequence continues whether or not a counter was set. The staff
 * component is cached on the first start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;
namespace almost
{
	[TaskCategory("Weed")]
	[TaskDescription("Frees The Counter (if occupied).")]
	public class LeaveCounterStaff : Action
	{
		public SharedCounter counter;
		NPCStaff staff;

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			if (staff == null)
			{
				staff = gameObject.GetCachedComponent<NPCStaff>();
			}
		}

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (counter.Value == null)
			{
				return TaskStatus.Success;
			}
			counter.Value.LeaveCounterStaff(staff);
			return TaskStatus.Success;
		}
		//------------------------------------------------------------------------------
		public override void OnReset()
		{
		}
	}
}
