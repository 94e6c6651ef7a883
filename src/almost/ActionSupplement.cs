/*
 * Opens the inventory for any target that is not being carried; a setup object must also be in
 * options mode.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/AddSupplements")]
	public class ActionSupplement : ActionShowInventory
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
		if (bo == null || bo.IsPickedUp || ((bo is SetupObject && !(bo as SetupObject).OptionsMode)))
			return false;
        
		return true;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);
		}
	}
}
