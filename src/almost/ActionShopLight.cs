/*
 * Sets a shop light switch to the configured status; it is offered only when the switch is in a
 * different status.
 */
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
	//-----------
	//ACTIONS
	//-----------

	[CreateAssetMenu(menuName = "InteractActions/ShopLight")]
	public class ActionShopLight : ActionBO
	{
		public ShopLightData.Status status;

		public override bool IsAvailable(GameObject player, BO bo)
		{
			ShopLightSwitch shopLight = bo as ShopLightSwitch;
			if (shopLight == null || shopLight.status == status)
				return false;
			
			return true;
		}

		/// <summary>
		/// The switch is looked up among the target GameObject's cached components instead of being
		/// taken from a BO cast.
		/// </summary>
		public override void StartAction(GameObject player, GameObject target)
		{
			// Repeats the availability check first and returns before the base action if it fails.
			if (!IsAvailable(player, target)) return;
			base.StartAction(player, target);

		ShopLightSwitch shopLight = target.GetCachedComponent<ShopLightSwitch>();
		if (shopLight != null)
			shopLight.SetLightStatus(status);
		}
	}
}
