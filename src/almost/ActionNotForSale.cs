/*
 * Toggles a display between for-sale and not-for-sale while the object is in options mode.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/DisplayNotForSale")]
	public class ActionNotForSale : ActionBO
	{
		/// <summary>
		/// Set by IsAvailable and read by StartAction, so IsAvailable must run on the same target
		/// first.
		/// </summary>
		DisplayObject display;
		public bool isForSale;
	
		public override bool IsAvailable(GameObject player, BO bo)
		{
		if (!(bo is IOptionsMode) || !(bo as IOptionsMode).OptionsMode) 
			return false;

		display = bo as DisplayObject;
		// Offered only when the display's current state differs from isForSale, so each asset
		// shows just the opposite toggle.
		if (display != null && display.IsActive != isForSale && base.IsAvailable(player, bo))
			return true;
		return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
		if (display != null)
			display.IsActive = isForSale;
		}
	}
}
