/*
 * Shows a customer NPC's name, group, stat bars and current dialog, plus an order panel with a
 * price slider while a deal is pending. It builds on InfoUI: interacting with a customer stores it
 * in the shared bo field, and Hide first detaches this panel's NPC event handlers and calls
 * Interact(null) on the NPC before the base fade-out clears bo. Deal, sample and steal events
 * reload the data with a one-second bar tween, and deal events also open or close the order panel.
 * The slider writes the chosen price into the deal and recolors the probability display, and two
 * controller buttons step it by a tenth of its range.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Opsive.Shared.Game;
using Opsive.Shared.Events;
using DG.Tweening;
using Rewired;

namespace almost
{
	public class CustomerInfoUI : InfoUI
	{
		/// <summary>
		/// Casts the base class's selected object, giving null when nothing is selected or the
		/// object is not an NPCCustomer.
		/// </summary>
		public NPCCustomer npc { get { return bo != null ? bo as NPCCustomer : null; } }

		public Text npcName;
		public Text occupation;
		public Image customerTypeIcon;

		public List<CustomerValueBar> statValues;
		public Text dialog;

		//Order
		public GameObject orderPanel;
		public Text itemName;
		public Image itemPreview;
		public Text itemQuantity;

		public Slider priceSlider;
		public Image probabilityBubble;
		public Image probabilityHandle;
		public Text probabilityText;
		public Text pricePerGram;
		public Text totalPrice;

		float sliderIncrement;

		public Image dialogBGR;
		public Sprite square;
		public Sprite rounded;

		Player m_Player;

		public override bool IsCompatibleBO(BO bo)
		{
			return bo is NPCCustomer;
		}

		protected override void Awake()
		{
			base.Awake();
			// Rewired player 0, read in Update to step the price slider.
			m_Player = ReInput.players.GetPlayer(0);
		}

		public override void OnInteract(GameObject character, GameObject target)
		{
			BO bo = target.GetCachedComponent<BO>();
			// Returning before the base call means an incompatible target leaves an open customer
			// panel as it is, where the base alone would hide it.
			if (!IsCompatibleBO(bo)) return;

			base.OnInteract(character, target);
		}

		protected override void Hide()
		{
			// Must run before base.Hide, because the base clears bo and the handlers are removed
			// from bo's game object.
			StopInteracting();
			base.Hide();
		}

		void StopInteracting()
		{
			if (bo != null)
			{
				EventHandler.UnregisterEvent<NPC, bool>(bo.gameObject, "OnSampleGot", OnSample);
				EventHandler.UnregisterEvent<NPC, Deal>(bo.gameObject, "OnSelectedDealItem", OnSelectedDealItem);
				EventHandler.UnregisterEvent<NPC, bool>(bo.gameObject, "OnDealFinished", OnDealFinished);
				EventHandler.UnregisterEvent<NPC>(bo.gameObject, "OnSteal", OnSteal);
				EventHandler.UnregisterEvent<string>(bo.gameObject, "OnDialogChanged", UpdateDialog);

				EventHandler.UnregisterEvent(bo.gameObject, "OnInterractCancel", Hide);

				(bo as NPC).Interact(null);
			}
		}

		void OnSteal(NPC npc)
		{
			// A one-second tween makes the stat bars slide to their new values rather than jump.
			UpdateCustomerData(1f);
		}

		void OnDealFinished(NPC npc, bool isSuccess)
		{
			UpdateCustomerData(1f);
			ShowOrderPanel(false);
		}

		void OnSelectedDealItem(NPC npc, Deal deal)
		{
			UpdateCustomerData(1f);
			ShowOrderPanel(true);
		}

		void OnSample(NPC npc, bool isLike)
		{
			UpdateCustomerData(1f);
		}

		//CALLED ON CHANGE
		void UpdateCustomerData(float freq)
		{
			//fill basic info
			npcName.text = !string.IsNullOrEmpty(npc.npcData.npcNickname) ? npc.npcData.npcNickname : npc.npcData.npcName;
			// The group type's enum name is shown as the occupation text.
			occupation.text = npc.npcData.group.groupType.ToString();
			customerTypeIcon.sprite = npc.npcData.group.icon;
			SetStatValues(freq);

		}

		void SetStatValues(float freq)
		{
			foreach (CustomerValueBar bar in statValues)
			{
				// Each bar is driven by its own stat type against a fixed maximum of 100, so a
				// stat value of 40 fills the bar to 0.4 over freq seconds.
				bar.UpdateValue(bar.stat.type, npc.Data.GetStat(bar.stat.type).value, 100, freq);
			}
		}

		void UpdateDialog(string dialog)
		{
			this.dialog.text = dialog;
		}

		void ShowOrderPanel(bool isShow)
		{
			orderPanel.SetActive(isShow);
			// The panel is activated even without a deal; item details and slider are only filled
			// when a deal exists.
			if (isShow && npc.deal != null)
			{
				BI item = npc.deal.item.Item;
				itemName.text = item.name;
				itemPreview.sprite = item.preview;
				itemQuantity.text = npc.deal.item.Quantity.ToString() + "G";

				// Only NPCs without a shop get a price slider, ranged by SimpleBrain for this NPC
				// and deal.
				if (!npc.shop)
				{
					priceSlider.gameObject.SetActive(true);
					Vector2 range = SimpleBrain.Instance.GetPriceRange(npc, npc.deal);
					priceSlider.minValue = range.x;
					priceSlider.maxValue = range.y;
					// Assigned after min and max so Unity clamps the optimal price to the new
					// range, not the previous one.
					priceSlider.value = npc.deal.optimalPrice;
					// A range of 100 to 300 gives a step of 20, so ten button presses cross the
					// whole range.
					sliderIncrement = (range.y - range.x) / 10;
				}
				else
				{
					priceSlider.gameObject.SetActive(false);
				}
			}
			// Square dialog background while the order panel is open, rounded otherwise, then the
			// fitter resizes for the changed content.
			dialogBGR.sprite = isShow ? square : rounded;
			contentFitter?.RefreshSize();
		}
		public void OnSliderValueChanged(float value)
		{
			if (npc == null) return;
			// The price is truncated to int, and per-gram uses integer division: a value of 257.8
			// stores 257 and, for 10 grams, shows "25/G".
			npc.deal.price = (int)value;
			pricePerGram.text = ((int)value / npc.deal.item.Quantity).ToString() + "/G";
			totalPrice.text = "$" + npc.deal.price.ToString();

			int newValue = SimpleBrain.Instance.GetProbability(npc, npc.deal);
			print("prob " + newValue);
			probabilityText.text = newValue.ToString() + "%";
			// Maps 0–100% to 0–1; below 0.5 it blends negative to neutral, above it neutral to
			// positive. At 25% the factor is 0.5, halfway from negative to neutral; at 75% it is
			// (0.75 − 0.5) × 2 = 0.5, halfway from neutral to positive.
			float prob = newValue * 0.01f;
			Color probColor = prob < 0.5f ?
				Color.Lerp(ColorManager.Instance.colors.negative, ColorManager.Instance.colors.neutral, prob * 2) :
				Color.Lerp(ColorManager.Instance.colors.neutral, ColorManager.Instance.colors.positive, (prob - 0.5f) * 2);
			probabilityBubble.color = probColor;
			probabilityHandle.color = probColor;
		}

		void Update()
		{


			// Buttons only move the price while the order panel is visible and the HUD inventory
			// content is not active.
			if (orderPanel.activeInHierarchy && !Singleton<UI>.Instance.HudInventory.content.gameObject.activeInHierarchy)
			{
				if (m_Player.GetButtonDown("Prev Cat"))
				{
					// The slider clamps the result to its min and max, so repeated presses stop at
					// the range ends.
					priceSlider.value -= sliderIncrement;
				}
				if (m_Player.GetButtonDown("Next Cat"))
				{
					priceSlider.value += sliderIncrement;
				}
			}
		}
	}
}
