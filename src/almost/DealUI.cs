/*
 * Drives the deal panel for one NPCCustomer. Show stores the customer, fills in the item, price
 * and odds, and announces the panel's action set through "OnShowActions"; Hide withdraws the
 * actions and clears the customer. When the customer has no shop, the player sets the price with a
 * slider whose range and starting value come from SimpleBrain, and each change writes deal.price
 * and recolours the acceptance odds. When the customer has a shop, the price is fixed at
 * deal.optimalPrice and a coroutine shows the remaining wait time once per second.
 */
using Opsive.Shared.Events;
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class DealUI : MonoBehaviour, IActionProvider 
    {
        public ActionSet actions;
        /// <summary>
        /// IActionProvider members: the action list comes from the assigned ActionSet, and the
        /// panel's own GameObject is the target.
        /// </summary>
        public List<ActionBase> Actions => actions.actions;
        public GameObject ActionTarget => gameObject;
        public string ActionName => "";

        public Text itemName;
        public Image itemPreview;
        public Text itemQuantity;

        public Slider priceSlider;

        public Text totalPrice;
        public Text pricePerGram;

        public Image probabilityBubble;
        public Text probabilityText;
        public Image probabilityHandle;
        public Text waitTime;

        /// <summary>
        /// Step used by IncreasePrice; it starts at 0 and becomes 1 the first time a no-shop deal
        /// is shown, and it is not reset afterwards.
        /// </summary>
        private float sliderIncrement=0;

        NPCCustomer npc;
        public void Show(NPCCustomer customer)
        {
            npc = customer;
            gameObject.SetActive(true);
            UpdatePanel();
            // Fires only after UpdatePanel has filled the panel for the new customer.
            EventHandler.ExecuteEvent<IActionProvider,bool>("OnShowActions", this, true);
            if (npc.shop)
            {
                // Deactivating the GameObject in Hide stops this coroutine, and its loop also ends
                // once npc becomes null.
                StartCoroutine("UpdateTimer");
            }
            
        }

        public void Hide()
        {
            EventHandler.ExecuteEvent<IActionProvider, bool>("OnShowActions", this, false);
            npc = null;
            gameObject.SetActive(false);
        }

        void UpdatePanel()
        {
            if (npc==null) return;
            // Assumes npc.deal and its item are set; only npc itself is null-checked.
            var itemComp = npc.deal.item.Item;
            itemName.text = itemComp.ItemName.ToUpper();
            itemPreview.sprite = itemComp.preview;
            if (!npc.shop)
            {
                priceSlider.gameObject.SetActive(true);
                var range = SimpleBrain.Instance.GetPriceRange(npc, npc.deal);
                priceSlider.minValue = range.x;
                priceSlider.maxValue = range.y;
                priceSlider.value = SimpleBrain.Instance.GetOptimalPrice(npc, npc.deal);
                // The explicit call refreshes the labels and odds even when the assigned value
                // equals the slider's current one, since a Unity Slider raises no change event in
                // that case.
                OnSliderValueChanged(SimpleBrain.Instance.GetOptimalPrice(npc, npc.deal));
                sliderIncrement = 1;
                waitTime.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                waitTime.transform.parent.gameObject.SetActive(true);
                // For example, a quantity of 5 at an optimalPrice of 12 shows "5G x $12" with a
                // total of "$60".
                pricePerGram.text = npc.deal.item.Quantity.ToString() + "G" + " x " +"$"+ npc.deal.optimalPrice.ToString();
                totalPrice.text = "$" + (npc.deal.optimalPrice * npc.deal.item.Quantity).ToString();
                priceSlider.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Dereferences npc without a check, so it is only valid while a customer is shown.
        /// </summary>
        public bool CanChangePrice => npc.shop == null;
        public void OnSliderValueChanged(float value)
        {
            if (npc == null) return;
            // The cast truncates toward zero, so a slider value of 12.9 becomes a price of 12.
            npc.deal.price = (int)value;
            pricePerGram.text = npc.deal.item.Quantity.ToString() + "G" + " x " +"$"+  npc.deal.price.ToString();
            totalPrice.text = "$"+(npc.deal.price * npc.deal.item.Quantity).ToString();
            var prc= SimpleBrain.Instance.GetProbability(npc,npc.deal);
            probabilityText.text = prc.ToString() + "%";
            // Maps the percentage to 0..1. Below 0.5 the colour blends from negative to neutral,
            // and from 0.5 up it blends from neutral to positive. For example, 30% gives t = 0.3
            // and a factor of 0.6 toward neutral, while 80% gives a factor of 0.6 toward positive.
            var t = (float)prc/100;
            Color c = t < 0.5f ? Color.Lerp(ColorManager.Instance.colors.negative, ColorManager.Instance.colors.neutral, t * 2) : Color.Lerp(ColorManager.Instance.colors.neutral, ColorManager.Instance.colors.positive, (t - 0.5f) * 2);
            probabilityBubble.color = c;
            probabilityHandle.color = c;
        }

        IEnumerator UpdateTimer()
        {
            // Refreshes once per second while the time is non-negative, and stops after the first
            // negative reading.
            while (npc!=null && npc.TimeRemaining>= 0)
            {
                waitTime.text = GetTimeString(npc.TimeRemaining);
                yield return new WaitForSeconds(1);
            }
            
        }


        public string GetTimeString(float time)
        {
            // Fractions of a second are dropped, so 3725.8 formats as "01:02:05"; because
            // TimeSpan.Hours stays below 24, whole days are not shown.
            var t = System.TimeSpan.FromSeconds((int)time);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }

        // Slider
        public void IncreasePrice(bool isIncrease)
        {
            if (isIncrease)
            {
                // The Slider clamps the result to its own min and max.
                priceSlider.value += sliderIncrement;
            }
            else
            {
                priceSlider.value -= sliderIncrement;
            }
        }

    }

}
