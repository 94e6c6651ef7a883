/*
 * Harvests the plant in targetPlant and awards experience to the staff member. When the plant's
 * pot belongs to a grow setup, every attached pot whose weed has progress above 0.99 is harvested
 * together; otherwise only the single plant is harvested. The item levels of successful harvests
 * are summed, and half of the sum, rounded up, is sent as an EarnXP event. The target is then
 * cleared and the Stoned stat lowered by one.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;
using Opsive.Shared.Events;

namespace almost
{
	public class HarvestPlants : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetPlant;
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
			if (staff == null || targetPlant.Value == null)
			{
				return TaskStatus.Failure;
			}
			WeedObject weed = targetPlant.Value.GetCachedComponent<WeedObject>();
			if (weed != null)
			{
				int itemLevel = 0;
				SetupObject setup = weed.Pot.GrowSetup;
				if (setup != null)
                {
					// In the setup branch the targeted plant gets no separate harvest: it is
					// included only if its pot is attached to the setup and past 0.99 progress.
					var pots = setup.attachedObjects.FindAll(x => x is PotObject && (x as PotObject).Weed != null && (x as PotObject).Weed.Data.Progress > 0.99f);
					for (int i = 0; i < pots.Count; i ++)
                    {
						// The level is read before Harvest is called and is added only when
						// Harvest returns true.
						int lvl = (pots[i] as PotObject).Weed.Data.Item.ItemLevel;
						if ((pots[i] as PotObject).Weed.Harvest())
						{
							itemLevel += lvl;
						}
                    }
                }
				else
				{
					int lvl = weed.Data.Item.ItemLevel;
					if (weed.Harvest())
					{
						itemLevel += lvl;
					}
				}
				if (itemLevel > 0)
				{
					// For example, levels 3 and 4 sum to 7, and 7 * 0.5 = 3.5 rounds up to 4 XP.
					EventHandler.ExecuteEvent<int>(gameObject, "EarnXP", Mathf.CeilToInt(itemLevel * 0.5f));
				}
				targetPlant.Value = null;
				staff.UpdateStat(Stat.Type.Stoned, -1);
				return TaskStatus.Success;
			} else
            {
				return TaskStatus.Failure;
			}
		}
	}
}
