/*
 * Plants weed in the pot held by targetPot, using strain items from the staff member's inventory.
 * For a pot in a grow setup, every empty attached pot is planted. It prefers the smallest strain
 * stack that still covers all of those pots, and otherwise the smallest non-empty stack. A
 * standalone pot gets one strain, again the stack with the least quantity. The target is cleared
 * in both outcomes, and Stoned drops by one after planting.
 */
using UnityEngine;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;

namespace almost
{
	public class PlantPlants : Action
	{
		//------------------------------------------------------------------------------
		public SharedGameObject targetPot;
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
			if (staff == null || targetPot.Value == null)
			{
				return TaskStatus.Failure;
			}
			PotObject pot = targetPot.Value.GetCachedComponent<PotObject>();
			if (pot != null)
            {
				int level = pot.Data.GetItem<PotItem>().ItemLevel;
				SetupObject setup = pot.GrowSetup;
				if (setup != null)
                {
					var pots = setup.attachedObjects.FindAll(x => x is PotObject && (x as PotObject).Weed == null);
					// For example, with 3 empty pots, stacks of 2, 5 and 8 leave 5 and 8, and
					// ordering by quantity picks the 5.
					var strains = staff.Inventory.Inventory.FindAll(x => x.Item is StrainItem && x.Quantity >= pots.Count && (x.Item as StrainItem).weed != null);
					var strain = strains.OrderBy(x => x.Quantity).ToList();
					if (strain.Count < 1)
					{
						strains = staff.Inventory.Inventory.FindAll(x => x.Item is StrainItem && x.Quantity > 0 && (x.Item as StrainItem).weed != null);
						strain = strains.OrderBy(x => x.Quantity).ToList();
					}
					if (strain != null && strain.Count > 0)
                    {
						for (int i = 0; i < pots.Count; i ++)
                        {
							// Quantity is checked again before each pot, so once the stack reaches
							// zero the remaining pots are not planted.
							if (strain[0].Quantity > 0)
                            {
								(pots[i] as PotObject).PlantWeed(strain[0]);
                            }
                        }
                    }
                }
                else
                {
					var strains = staff.Inventory.Inventory.FindAll(x => x.Item is StrainItem && x.Quantity > 0 && (x.Item as StrainItem).weed != null);
					var strain = strains.OrderBy(x => x.Quantity).ToList();
					if (strain != null && strain.Count > 0)
					{
						pot.PlantWeed(strain[0]);
					}
				}
				targetPot.Value = null;
				staff.UpdateStat(Stat.Type.Stoned, -1);
				return TaskStatus.Success;
			} else
			{
				// Clearing the target stops the next run from trying the same object again.
				targetPot.Value = null;
				return TaskStatus.Failure;
			}
		}
	}
}
