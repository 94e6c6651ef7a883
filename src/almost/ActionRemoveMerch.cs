/*
 * Clears merchandise from a display object. It is offered only when the display data holds at
 * least one placed item, and the display performs the removal itself.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/RemoveMerch")]
	public class ActionRemoveMerch : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
		if (bo is DisplayObject && (bo as DisplayObject).Data.placedItems.Count > 0)
			return true;
		return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
		base.StartAction(player, bo);

		(bo as DisplayObject).RemoveMerch();
		}
	}
}
