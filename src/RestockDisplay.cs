/*
 * Behavior tree action in which a staff NPC puts one inventory item onto the display in
 * targetDisplay. Each time the task starts, OnStart resolves that display. OnUpdate picks the
 * item, adds it to the display, lowers the Stoned stat by one and clears targetDisplay. The task
 * fails if there is no staff, no display, or no free spot.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using almost;
using System.Linq;
using System.Collections.Generic;
using Opsive.Shared.Game;
public class RestockDisplay : Action
{
	public SharedGameObject targetDisplay;
	public SharedInt skill;
	public SharedBool intelligent;
	private DisplayObject display;
	private NPCStaff staff;

	private void InitStaff()
	{
		if (staff == null)
			staff = GetComponent<NPCStaff>();
	}

	public override void OnStart()
	{
		base.OnStart();

		InitStaff();

		if (targetDisplay.Value != null)
			display = targetDisplay.Value.GetCachedComponent<DisplayObject>();
		else
			display = null;
	}


	public override TaskStatus OnUpdate()
	{
		if (staff == null || display == null || display.AvailableSpots < 1)
			return TaskStatus.Failure;

		int quantity = display.AvailableSpots;
		
		List<InventoryItem> staffInventory = staff.GetInventory();
		List<InventoryItem> si;

		// With intelligent set, any stocked item matching the display's DefaultItem qualifies, or
		// any stocked item when no DefaultItem is set. Otherwise an item must cover every free
		// spot; for example, 3 free spots admits only items with quantity 3 or more.
		if (intelligent.Value)
			si = staffInventory.FindAll(x => {
				if (x.Item != null && (display.DefaultItem == null || x.Item == display.DefaultItem))
					return x.Quantity > 0;

				return false;			
			});
		else
			si = staffInventory.FindAll(x => {
				return x.Quantity >= quantity;
			});

		InventoryItem i;

		if (si.Count > 0)
		{
			// The cheapest candidate by SalePrice is chosen. Without intelligent set and with no
			// candidate, a random item from the whole inventory is used instead.
			si = si.OrderBy(x => (x.Item as ShopItem).SalePrice).ToList();
			i = si[0];
		}
		else
		{
			if (intelligent.Value)
			{
				i = null;

				return TaskStatus.Failure;
			}
			else if (staffInventory.Count == 0)
				return TaskStatus.Failure;
			else
				i = staffInventory[Random.Range(0, staffInventory.Count)];
		}

		staff.UpdateStat(Stat.Type.Stoned, -1, false, true);
		display.AddMerch(i, gameObject);

		targetDisplay.Value = null;

		return TaskStatus.Success;
	}
}
