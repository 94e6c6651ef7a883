/*
 * Overlay listing the manager shop's weed stock, sorted by quantity from most to least. Showing
 * subscribes to the global OnWeedChanged event, fills the list at once, selects the scroll view
 * and fades in over one second. Hiding unsubscribes and fades out before deactivating. While the
 * overlay runs, the Scroll Items axis of Rewired player 0 scrolls the list.
 */
using DG.Tweening;
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class WeedOverlay : ListAdapter<InventoryItem>, IOverlay
    {
        public int id;
        public string overlayName;
        public ParentCategory weedCategory;
        public CanvasGroup cg;

        public ScrollRect scrollView;
        public float scrollSpeed;
        List<InventoryItem> weedList = new List<InventoryItem>();
        Player m_Player;
        private OverlayManager manager;

        public int ID => id;
        public string OverlayName => overlayName;

        public void Show(OverlayManager manager, bool isShow)
        {
            this.manager = manager;
            // Killing running fades first means a pending fade-out cannot deactivate the object
            // after it has been shown again.
            cg.DOKill();

            if (isShow)
            {
                EventHandler.RegisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
                OnWeedChanged(manager.shop);

                gameObject.SetActive(true);
                EventSystem.current.SetSelectedGameObject(scrollView.gameObject);

                cg.DOFade(1,1);
            }
            else
            {
                EventHandler.UnregisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
                cg.DOFade(0,1).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
            }
        }

        void OnWeedChanged(Shop shop)
        {
            if (manager == null)
                return;

            // Updates from any other shop are ignored.
            if(shop == manager.shop)
                SetItems(GetWeedList(shop));
        }

        List<InventoryItem> GetWeedList(Shop shop)
        {
            weedList = shop.shopInventory.GetInventoryItems(weedCategory, false);
            weedList.Sort((x, y) => y.quantity.CompareTo(x.quantity));
            return weedList;
        }

        void Update()
        {
            ProcessInput();
        }

        void ProcessInput()
        {
            if (m_Player == null)
            {
                if (ReInput.isReady)
                    m_Player = ReInput.players.GetPlayer(0);
                // The frame that first obtains the player skips input.
                return;
            }

            // Each frame adds the axis value times scrollSpeed to the normalized position; with
            // axis 1 and scrollSpeed 0.05, the view moves a twentieth of its range toward the top.
            if (m_Player.GetAxis("Scroll Items") != 0)
                scrollView.verticalNormalizedPosition += m_Player.GetAxis("Scroll Items") * scrollSpeed;
        }
    }
}
