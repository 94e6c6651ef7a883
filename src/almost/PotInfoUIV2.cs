/*
 * Info panel for a pot object that is not picked up. Initialize builds one ValueProgressBar2 per
 * main value and one BoostStatBar per boost value a single time, keyed by value type; Show then
 * binds the pot from bo and fills name, preview and bars. OnPotChanged and OnDataChanged only act
 * for the currently bound pot. OnDataChanged sets the level, water capacity and durability bars
 * with no tween, refreshes every active boost's remaining time, and shows a boost bar only while
 * its boost has time left, hiding the others and resizing the content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Game;
using Opsive.Shared.Events;


namespace almost
{
    public class PotInfoUIV2 : InfoUI
    {
        public override bool IsCompatibleBO(BO bo)
        {
            // Picked-up pots are rejected when a new interaction arrives.
            return bo is PotObject && !(bo as PotObject).IsPickedUp;
        }

        public Text potName;
        public Image potPreview;

        protected PotObject pot;

        /// <summary>
        /// Each value type may appear only once in mainValues or boostValues, since Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        protected Dictionary<Value.Type, ValueProgressBar2> valueBars = new Dictionary<Value.Type, ValueProgressBar2>();
        protected Dictionary<Value.Type, BoostStatBar> boostBars = new Dictionary<Value.Type, BoostStatBar>();

        public GameObject progressValuePrefab;
        public GameObject boostValuePrefab;

        public Transform progressParent;
        public Transform boostParent;

        public List<Value> mainValues;
        public List<Value> boostValues;

        protected override void Initialize()
        {
            // Guards against building a second set of bars if Initialize runs again.
            if (isInitialized) return;
            isInitialized = true;

            foreach (Value value in mainValues)
            {
                ValueProgressBar2 bar = Instantiate(progressValuePrefab, progressParent).GetComponent<ValueProgressBar2>();
                bar.Setup(value);

                valueBars.Add(value.type, bar);
            }

            foreach (Value value in boostValues)
            {
                BoostStatBar bar = Instantiate(boostValuePrefab, boostParent).GetComponent<BoostStatBar>();
                bar.Setup(value);

                boostBars.Add(value.type, bar);
            }

            // Resizes the panel once all bars exist.
            contentFitter?.RefreshSize();
        }

        protected override void Show()
        {
            base.Show();
            // Runs after base.Show, which has already stored the target in bo.
            SetPot(bo as PotObject);
        }

        protected override void Hide()
        {
            base.Hide();
        }

        float updateFrequency;
        public void SetPot(PotObject pot)
        {
            this.pot = pot;
            OnPotChanged(this.pot);
        }

        public virtual void OnPotChanged(PotObject pot)
        {
            // Ignores updates for any pot other than the bound one.
            if (this.pot != pot) return;

            // A busted pot gets a colored " [BUSTED!]" suffix after its uppercased name.
            potName.text = pot.itemData.Item.ItemName.ToUpper() + (pot.IsBusted ? pot.ColorString("#EC7F5FFF", "  [BUSTED!]") : "");
            potPreview.sprite = pot.itemData.Item.preview;

            updateFrequency = 0;
            OnDataChanged(pot);
        }

        public virtual void OnDataChanged(PotObject pot)
        {
            if (this.pot != pot) return;

            // Item level is passed as both value and maximum, so this bar always shows full with
            // the level as its text.
            valueBars[Value.Type.ItemLevel].UpdateValue(Value.Type.ItemLevel, pot.itemData.Item.ItemLevel, pot.itemData.Item.ItemLevel, 0);
            valueBars[Value.Type.WaterCapacity].UpdateValue(Value.Type.WaterCapacity, (int)pot.itemData.Item.GetRealValue(Value.Type.WaterCapacity), (int)pot.itemData.Item.GetRealValue(Value.Type.WaterCapacity), 0);
            // Current durability is the real durability scaled by the pot's quality and truncated
            // to int, against the unscaled real durability as maximum.
            valueBars[Value.Type.Durability].UpdateValue(Value.Type.Durability, (int)(pot.itemData.Item.GetRealValue(Value.Type.Durability) * pot.itemData.quality), (int)pot.itemData.Item.GetRealValue(Value.Type.Durability), 0);

            // Every active boost's remaining time is refreshed, including boosts with no bar.
            foreach (KeyValuePair<Value.Type, BoostData> data in pot.activeBoosts)
            {
                data.Value.UpdateTimeRemaining(pot.Data);
            }

            foreach (KeyValuePair<Value.Type, BoostStatBar> bar in boostBars)
            {
                BoostData data = null;
                // A bar is shown only when its boost is active and has time left; a missing or
                // expired boost hides it.
                if (pot.activeBoosts.TryGetValue(bar.Key, out data) && data.timeReamining > 0)
                {
                    data.UpdateTimeRemaining(pot.Data);
                    if (!bar.Value.gameObject.activeInHierarchy)
                    {
                        bar.Value.gameObject.SetActive(true);
                    }
                    // Zero frequency redraws the boost bar with no tween.
                    bar.Value.RefreshViews(data, 0);
                }
                else if (bar.Value.gameObject.activeInHierarchy)
                {
                    bar.Value.gameObject.SetActive(false);
                    // The content is resized each time a bar is hidden.
                    contentFitter?.RefreshSize();
                }
            }
        }

    }
}
