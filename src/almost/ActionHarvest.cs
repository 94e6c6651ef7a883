/*
 * Defines a harvest interaction for a weed plant or a growing setup, offered once growth passes a
 * threshold, and hands the harvest itself to the target object.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Inventory;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/HarvestWeed")]
	public class ActionHarvest : ActionBO
	{
		public bool discardWeed;

	public override bool IsAvailable(GameObject player, BO bo)
	{
		// A weed plant qualifies past 0.1 progress; with discardWeed set it also needs quality
		// under 0.5, so a plant of quality 0.7 cannot be discarded.
		if (bo is WeedObject && (bo as WeedObject).Data.Progress > 0.1f && (!discardWeed || bo.itemData.quality < 0.5f))
			return true;
		if (bo is SetupObject && (bo as SetupObject).Data != null && (bo as SetupObject).IsGrowingWeed && (bo as SetupObject).Progress > 0.5f && !(bo as SetupObject).OptionsMode)
			return true;
		return false;
	}

	public override void StartAction(GameObject player, BO bo)
	{
		base.StartAction(player, bo);

		// Setups are always harvested with the discard flag off.
		if (bo is WeedObject) {
			(bo as WeedObject).Harvest(discardWeed);
		}
		else if (bo is SetupObject) {
			(bo as SetupObject).Harvest(false);
		}
	}
	}
}
