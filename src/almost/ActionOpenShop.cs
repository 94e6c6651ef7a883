/*
 * Toggles the target's shop between open and closed, with a prompt label based on the shop's
 * current state.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/OpenShop")]
	public class ActionOpenShop : ActionBO
	{
		BO bo;

		public override string actionMessage {
		get { 			if (bo != null) {
					if (bo.shop.IsOpen)
						return  "Close Shop";
					else
						return  "OpenShop"; }
				return "Open/Close Shop"; }
		}

		public override bool IsAvailable(GameObject player, BO bo)
		{
			// Requires the base checks to pass and a shop to be attached.
			return (base.IsAvailable(player, bo) && bo.shop != null);
		}

		/// <summary>
		/// Flips the state: an open shop is closed, and a closed one is opened.
		/// </summary>
		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);

		(bo as OpenSignObject).OpenShop(!bo.shop.IsOpen);
		}
	}
}
