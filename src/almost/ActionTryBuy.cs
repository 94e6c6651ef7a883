/*
 * Buys a purchasable object, or picks it up when isFree is set. IsAvailable stores the object in
 * po and StartAction uses it, so the check must run first on the same target.
 */
using UnityEngine;
using DG.Tweening;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/BuyOnStreet")]
	public class ActionTryBuy : ActionBO
	{
		PurchasableObject po;
		public bool isFree;
	
		public override string actionMessage {
			get { if (isFree)
				return "PICKUP ITEM";
			return "BUY ITEM"; }
		}

		public override bool IsAvailable(GameObject player, BO bo)
		{
		// Inactive objects are rejected, and po is cleared.
		if (bo.gameObject.activeInHierarchy && bo is PurchasableObject)
		{
			po = bo as PurchasableObject;
			return true;
		}
		
		po = null;
		return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
		po.TryBuy();
		}
	}
}
