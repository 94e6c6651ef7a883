/*
 * Represents a shop sign whose letters object mirrors the shop's open flag. The letters sync in
 * Init and again when "OnGameReady" fires. OpenShop sets the flag, updates the letters and shows a
 * hint.
 */
using UnityEngine;
using UnityEngine.UI;
namespace almost
{
    public class OpenSignObject : DecoObject
    {
        public GameObject openLetters;
        protected override void OnEnable()
        {
            base.OnEnable();
            // Listens only while enabled, and OnDisable removes the same handler, so a disabled
            // sign does not react to the event.
            Opsive.Shared.Events.EventHandler.RegisterEvent("OnGameReady", OnLoaded);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Opsive.Shared.Events.EventHandler.UnregisterEvent("OnGameReady", OnLoaded);
        }
        void OnLoaded()
        {
            // Relies on shop having been set by Init before the game-ready event arrives.
            openLetters.SetActive(shop.IsOpen);
        }

        public override void Init(Shop shop, InventoryItem inventoryItem, Transform parent)
        {
            base.Init(shop,inventoryItem, parent);
            // Shows the shop's current state as soon as the sign is set up.
            openLetters.SetActive(this.shop.IsOpen);
        }

        public void OpenShop(bool isOpen)
        {
            shop.IsOpen = isOpen;
            openLetters.SetActive(isOpen);
            Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { message = "Your shop is " + (isOpen ? "open" : "closed") + "!" });
        }
    }
}
