/*
 * Records which shop a tracked object is in. For an object with an NPC component, only that NPC's
 * shop is set. Any other object keeps currentShop, raises OnShopChanged on itself when the shop
 * changes while it is active, and reports the change to the MI singleton. Disabling counts as
 * leaving any shop.
 */
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using System;
using UnityEngine;

namespace almost
{
	public class ShopTracker : MonoBehaviour
    {
        public Shop currentShop;

        private NPC npc;

        void Start()
        {
            // Until Start runs, npc is null, so earlier calls take the currentShop branch.
            npc = gameObject.GetCachedComponent<NPC>(); 
        }

        public void EnteredShop(Shop newShop) {
            if(npc != null) {
                npc.shop = newShop;
            }
            else if (currentShop != newShop) {
                currentShop = newShop;
                if (gameObject.activeInHierarchy) {
                    EventHandler.ExecuteEvent<Shop>(gameObject, "OnShopChanged", currentShop);
                }
                Singleton<MI>.Instance.ChangedShop(this);
            }
        }

        private void OnDisable() {
            EnteredShop(null);
        }
    }
}
