/*
 * Proximity trigger for a shop. When a collider whose attached rigidbody carries npcTag enters,
 * that rigidbody's object receives NearShop with the shop, and on exit it receives NearShop with
 * null. Colliders without a rigidbody are ignored. If no shop is assigned, the Shop on the parent
 * object is used.
 */
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;
using Opsive.Shared.Game;
using System;
using UnityEngine;

namespace almost
{
	public class ShopTrigger : MonoBehaviour
    {
        public Shop shop;

        public string npcTag;

        private void Awake() {
            if(shop == null) {
                shop = transform.parent.gameObject.GetCachedComponent<Shop>();
            }
        }

        private void OnTriggerEnter(Collider other) {
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(npcTag)) {
                EventHandler.ExecuteEvent<Shop>(other.attachedRigidbody.gameObject, "NearShop", shop);
            }
        }

        private void OnTriggerExit(Collider other) {
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(npcTag)) {
                EventHandler.ExecuteEvent<Shop>(other.attachedRigidbody.gameObject, "NearShop", null);
            }
        }
    }
}
