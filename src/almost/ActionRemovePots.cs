/*
 * Removes pots from an idle setup in options mode: all of them, or only the broken ones when
 * bustedOnly is set.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/RemovePots")]
	public class ActionRemovePots : ActionBO
	{
		public bool bustedOnly;

		public override bool IsAvailable(GameObject player, BO bo)
		{
		// With bustedOnly set the setup must report broken pots; without it, any idle setup in
		// options mode qualifies.
		if (bo is SetupObject && (bo as SetupObject).Data != null && !(bo as SetupObject).IsGrowingWeed && (!bustedOnly || (bo as SetupObject).GotBrokenPots) && (bo as SetupObject).OptionsMode)
			return true;
		return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			if (bustedOnly)
			(bo as SetupObject).RemoveBustedPots();
			else 
			(bo as SetupObject).RemovePots();
		}
	}
}
