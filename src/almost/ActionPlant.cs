/*
 * Opens the inventory to choose a seed when the target is an empty pot or an idle setup that has
 * pots.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/PlantSeed")]
	public class ActionPlant : ActionShowInventory
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
			// Objects being carried or dropped can never be planted.
			if (bo == null || bo.IsPickedUp || bo.IsDropped)
				return false;
			if (bo is PotObject && (bo as PotObject).Weed == null)
				return true;
		else if (bo is SetupObject)
		{
			// A setup needs data, at least one pot and no crop growing, and it must be outside
			// options mode.
			if ((bo as SetupObject).Data != null && !(bo as SetupObject).IsGrowingWeed && (bo as SetupObject).Data.pots.Count > 0 && !(bo as SetupObject).OptionsMode)
				return true;
		}
		return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
		}
	}
}
