/*
 * Fills shared variables with grow-room targets for a staff NPC by asking the shop's GrowManager
 * and PotManager, which OnStart caches once the staff and shop are found. OnUpdate overwrites the
 * harvest, cure, water and plant targets on every run. It also picks a random object from the grow
 * manager's list when that list is non-empty; otherwise randomTarget keeps its previous value.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace almost
{
	public class GetGrowTarget : Action
	{
		public SharedGameObject harvestTarget;
		public SharedGameObject waterTarget;
		public SharedGameObject cureTarget;
		public SharedGameObject plantTarget;
		public SharedGameObject randomTarget;

		NPCStaff staff;
		GrowManager growManager;
		PotManager potManager;

		public override void OnStart()
		{
			if (staff == null)
			{
				staff = GetComponent<NPCStaff>();
			}
			if (staff != null && staff.shop != null)
            {
				growManager = staff.shop.GetManager<GrowManager>() as GrowManager;
				potManager = staff.shop.GetManager<PotManager>() as PotManager;
            }
		}

		public override TaskStatus OnUpdate()
		{
			// The managers are looked up in OnStart only when both the staff and its shop exist.
			if (staff == null || growManager == null)
			{
				return TaskStatus.Failure;
			}
			harvestTarget.Value = growManager.GetHarvestTarget(staff);
			cureTarget.Value = growManager.GetCureTarget(staff);
			waterTarget.Value = growManager.GetWaterTarget(staff);
			plantTarget.Value = potManager.GetPlantTarget(staff);
			if (growManager.objectList.Count > 0)
            {
				// The integer Random.Range excludes its upper bound, so the index always stays
				// inside objectList.
				randomTarget.Value = growManager.objectList[Random.Range(0, growManager.objectList.Count)].gameObject;
            }
			return TaskStatus.Success;
		}
	}
}
