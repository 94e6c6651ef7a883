/*
 * Turns away a customer who has an active wanted deal and is inside the shop, as reported by the
 * SimpleBrain singleton, by calling the customer's reject handler.
 */
using UnityEngine;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/RejectCustomer")]
	public class ActionReject : ActionBO
	{
		public override bool IsAvailable(GameObject player, BO bo)
		{
			NPCCustomer npc = bo as NPCCustomer;
			if (npc == null)
				return false;

			if (npc.wantedDeal.isActive && Singleton<SimpleBrain>.Instance.IsInShop(npc))
				return true;

			return false;
		}

		public override void StartAction(GameObject player, BO bo)
		{
			base.StartAction(player, bo);

			(bo as NPCCustomer).OnReject();
		}
	}
}
