/*
 * Sets targetGO to either the shop's staffTarget or its indoorParent, chosen by the indoorTarget
 * flag set in the editor. OnStart caches the NPCStaff component once. OnUpdate fails while the
 * staff or its shop is missing, and otherwise succeeds after the write.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class GetShopTarget : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetGO;
		/// <summary>
		/// When true, the indoor parent transform is used instead of the staff target.
		/// </summary>
		public bool indoorTarget;

		private NPCStaff staff;

		//------------------------------------------------------------------------------
		private void InitStaff()
		{
			if (staff == null)
			{
				staff = gameObject.GetCachedComponent<NPCStaff>();
			}
		}

		//------------------------------------------------------------------------------
		public override void OnStart()
		{
			InitStaff();
		}

		//------------------------------------------------------------------------------
		public override TaskStatus OnUpdate()
		{
			if (staff == null || staff.shop == null)
            {
				return TaskStatus.Failure;
            }
			if (!indoorTarget)
            {
				targetGO.Value = (staff.shop.structureController.staffTarget).gameObject;
			} else
            {
				targetGO.Value = (staff.shop.structureController.indoorParent).gameObject;
			}

			return TaskStatus.Success;
		}
	}
}
