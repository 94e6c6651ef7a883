/*
 * Writes the GameObject of the shop structure's securityTarget into targetGO so that later tasks
 * can move to it. OnStart resolves the NPCStaff component once through the cached lookup and
 * reuses it afterwards. The task fails while the staff or its shop is missing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class GetSecurityTarget : Action
	{
		public SharedGameObject targetGO;
        private NPCStaff staff;
        private void InitStaff()
        {
            if (staff == null)
            {
                staff = gameObject.GetCachedComponent<NPCStaff>();
            }
        }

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
			targetGO.Value = (staff.shop.structureController.securityTarget).gameObject;

			return TaskStatus.Success;
		}
	}
}
