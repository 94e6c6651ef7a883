/*
 * Behavior tree action in which a staff NPC waters the plant in targetPlant, lowers its Stoned
 * stat by one and clears the target. Water goes to the pot's grow setup when that setup has a
 * water component, and otherwise straight to the WeedObject. A missing staff, target or WeedObject
 * fails the task.
 */
using UnityEngine;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using almost;
public class WaterPlants : Action
{
	public SharedGameObject targetPlant;
	private NPCStaff staff;

	private void InitStaff()
	{
		if (staff == null)
			staff = gameObject.GetCachedComponent<NPCStaff>();
	}

	public override void OnStart()
	{
		InitStaff();
	}    

	public override TaskStatus OnUpdate() {

		if (staff == null || targetPlant.Value == null) {
			 return TaskStatus.Failure;
		}

		WeedObject weed = targetPlant.Value.GetCachedComponent<WeedObject>();

		if (weed != null) {

			SetupObject growSetup = weed.Pot.GrowSetup;

			if (growSetup != null && growSetup.WaterComponent != null)
				growSetup.AddWater();
			else 
				weed.AddWater();

			staff.UpdateStat(Stat.Type.Stoned, -1, false, true);
			targetPlant.Value = null;
			return TaskStatus.Success;
		}
			
		return TaskStatus.Failure; 
	}
}
