/*
 * Shop-interior trigger. A collider counts only if it is tagged npcTag and has an attached
 * rigidbody. If the rigidbody is tagged playerTag, its ShopTracker is told it entered this shop;
 * otherwise the rigidbody's object receives InShop. Both cases raise OnEnterShop on the shop
 * object, which UpgradeBell listens for. On exit, only the player case is handled, and it clears
 * the tracker's shop.
 */
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using System;
using UnityEngine;

namespace almost
{
    public class ShopZone : MonoBehaviour
    {
        public Shop shop;

        public string playerTag;
        public string npcTag;

        /// <summary>
        /// Falls back to the Shop on the parent object when none is assigned.
        /// </summary>
        private void Awake() {
            if(shop == null) {
                shop = transform.parent.gameObject.GetCachedComponent<Shop>();
            }
        }

        private void OnTriggerEnter(Collider other) {
            if(other.attachedRigidbody != null && other.CompareTag(npcTag)) {
                if (other.attachedRigidbody.CompareTag(playerTag)) {
                    ShopTracker tracker = other.attachedRigidbody.gameObject.GetCachedComponent<ShopTracker>();

                    if (tracker != null) {
                        tracker.EnteredShop(shop);
                    }

                    EventHandler.ExecuteEvent(shop.gameObject, "OnEnterShop");
                }
                else {
                    EventHandler.ExecuteEvent<Shop>(other.attachedRigidbody.gameObject, "InShop", shop);
                    EventHandler.ExecuteEvent(shop.gameObject, "OnEnterShop");
                }
            }
        }

        private void OnTriggerExit(Collider other) {
            if(other.attachedRigidbody != null && other.CompareTag(npcTag) && other.attachedRigidbody.CompareTag(playerTag)) {
                ShopTracker tracker = other.attachedRigidbody.GetComponent<ShopTracker>();

                if(tracker != null) {
                    tracker.EnteredShop(null);
                }
            }
        }
    }
}
