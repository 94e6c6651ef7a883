/*
 * Shows a details card for a market item whenever the global "ShowMarketDetails" event delivers an
 * item holder. The card is placed at the holder's anchored position and filled from the holder's
 * ShopItem. Visibility combines a CanvasGroup fade with scaling to zero or one, and hiding sets
 * alpha to zero at once and kills any running fade. The pointer leaving the card hides it, and the
 * buy button raises "MoveItem" with quantity 1 on the holder's container object.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{

    public class InventoryItemDetailsUI : MonoBehaviour, IPointerExitHandler
    {
        public Image preview;
        public Text itemName;
        public Text description;
        public Text price;
        public Image bgrActive;
        public CustomContentFitter fitter;
        public InventoryItemActionButton buyButton;

        public ValueListUI values;
        public RequirementListUI requirements;
        /// <summary>
        /// Fetched in Awake; Show(bool) depends on it, so Awake must run before any Show.
        /// </summary>
        CanvasGroup cg;
        InventoryItemHolder iih;

        /// <summary>
        /// Registered without a target object, so every enabled card receives each
        /// "ShowMarketDetails" event.
        /// </summary>
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<InventoryItemHolder>("ShowMarketDetails", Show);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<InventoryItemHolder>("ShowMarketDetails", Show);
        }

        void Awake()
        {
            cg = GetComponent<CanvasGroup>();
            Show(false);
        }

        public void Show(InventoryItemHolder iiUI)
        {
            iih = iiUI;
            Show(true);
            var pos = iih.GetComponent<RectTransform>().anchoredPosition;
            (transform as RectTransform).anchoredPosition = pos;
            RefreshView();
        }

        /// <summary>
        /// Showing fades alpha to 1 over 0.2 seconds after a 0.1 second delay, while the scale
        /// switches at once.
        /// </summary>
        public void Show(bool isShow)
        {
            if (!isShow)
            {
                cg.alpha = 0;
                cg.DOKill();
            }
            else
            {
                cg.DOFade(1, 0.2f).SetDelay(0.1f);
            }
            transform.localScale = isShow ? Vector3.one : Vector3.zero;
        }

        protected virtual void RefreshView()
        {
            if(iih == null)
            {
                Show(false);
                return;
            }
            bgrActive.gameObject.SetActive(iih.isSelected);
            var shopItem = iih.item.Item as ShopItem;
            preview.sprite = shopItem.preview;
            itemName.text = shopItem.ItemName;
            description.text = shopItem.Description;
            values.SetItems(shopItem.itemValues);
            requirements.SetItems(shopItem.itemRequirements);
            price.text = "$" + shopItem.Price.ToString();
            // The button callback is rebound on every refresh to act on the current holder.
            buyButton.Setup("BUY", AddToCart);
            Show(true);
            // Resized after all texts and lists are filled, so the size matches the new content.
            fitter.RefreshSize();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Show(false);
        }

        void AddToCart()
        {
            // Quantity 1 bypasses the quantity popup, which only opens for -1.
            EventHandler.ExecuteEvent<InventoryItem, int>(iih.container.parentObject, "MoveItem", iih.item, 1);
        }

    }


}
