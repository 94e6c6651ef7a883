/*
 * Shows an error popup when the "InShop" event fires on this GameObject, filling the alertMessage
 * template with the shop's name and, if an NPC component is present, that NPC's nickname.
 */
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class InShopAlert : MonoBehaviour
    {
        public string alertMessage;

        private void Awake()
        {
            EventHandler.RegisterEvent<Shop>(gameObject, "InShop", InShop);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<Shop>(gameObject, "InShop", InShop);
        }

        void InShop(Shop shop)
        {
            // Stays empty when the object has no NPC, so "#NAME#" is simply removed from the
            // message.
            string npcName = "";
            NPC npc = GetComponent<NPC>();
            if (npc != null)
            {
                npcName = npc.npcData.npcNickname;
            }
            string message = alertMessage.Replace("#SHOP", shop.ShopName);
            message = message.Replace("#NAME#", npcName);
            EventHandler.ExecuteEvent("ShowError", message);
        }

    }
}
