/*
 * Info panel for a plant. Initialize builds one progress bar per mainValues entry and one boost
 * bar per boostValues entry, keyed by value type. Show takes the selected object as a WeedObject,
 * fills the panel and subscribes to that plant's OnWeedDataChanged event, which Hide drops.
 * OnDataChanged redraws the water, quality and yield bars, and shows a boost bar only while the
 * pot has that boost with time left.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class WeedInfoUI : InfoUI
    {

        protected Dictionary<Value.Type, ValueProgressBar> valueBars = new Dictionary<Value.Type, ValueProgressBar>();
        protected Dictionary<Value.Type, BoostStatBar> boostBars = new Dictionary<Value.Type, BoostStatBar>();

        public Text plantName;
        protected WeedObject weed;

        public GameObject progressValuePrefab;
        public GameObject boostValuePrefab;

        public Transform progressParent;
        public Transform boostParent;

        public List<Value> mainValues;
        public List<Value> boostValues;

        protected override void Initialize()
        {
            // The guard makes sure the bars are built once; Dictionary.Add throws if a value type
            // appears twice in either list.
            if (isInitialized)
                return;
            isInitialized = true;

            foreach (Value v in mainValues)
            {
                ValueProgressBar tmp = Instantiate(progressValuePrefab, progressParent).GetComponent<ValueProgressBar>();
                tmp.Setup(v);
                valueBars.Add(v.type, tmp);
            }

            foreach (Value v in boostValues)
            {
                BoostStatBar tmp = Instantiate(boostValuePrefab, boostParent).GetComponent<BoostStatBar>();
                tmp.Setup(v);
                boostBars.Add(v.type, tmp);
            }

            if (contentFitter)
                contentFitter.RefreshSize();
        }

        protected override void Show()
        {
            base.Show();
            SetWeed(bo as WeedObject);
            if (weed != null)
                EventHandler.RegisterEvent<WeedObject>(weed.gameObject, "OnWeedDataChanged", OnDataChanged);
        }
        protected override void Hide()
        {
            if (weed != null)
                EventHandler.UnregisterEvent<WeedObject>(weed.gameObject, "OnWeedDataChanged", OnDataChanged);
            base.Hide();
        }

        public void SetWeed(WeedObject weed)
        {
            this.weed = weed;
            OnWeedChanged(weed);
        }

        /// <summary>
        /// Only unpicked WeedObject instances can be shown here.
        /// </summary>
        public override bool IsCompatibleBO(BO bo)
        {
            return bo is WeedObject && !(bo as WeedObject).IsPickedUp;
        }

        private float updateFrequency = 0;

        public virtual void OnWeedChanged(WeedObject weed)
        {
            // Ignores any plant other than the one set, so events from other plants do nothing.
            if (this.weed != weed)
                return;

            plantName.text = weed.Data.Item.ItemName;

            // This is reset so the first redraw after a plant change passes 0 to the bars, while
            // later redraws pass GrowManager.UpdateFrequency.
            updateFrequency = 0;
            OnDataChanged(weed);
        }

        public virtual void OnDataChanged(WeedObject weed)
        {
            // A plant with no pot is skipped, since the water bar reads from the pot.
            if (this.weed != weed || weed.Pot == null)
                return;

            // The water, quality and yield bars are looked up by key, so those types must be in
            // mainValues. Values are truncated to int; quality is out of 100 and water is out of
            // the pot's capacity.
            valueBars[Value.Type.WaterRemaining].UpdateValue(Value.Type.WaterRemaining, (int)weed.GetValues(Value.Type.WaterRemaining), (int)weed.Pot.WaterCapacity, updateFrequency, false);
            valueBars[Value.Type.Quality].UpdateValue(Value.Type.Quality, (int)weed.GetValues(Value.Type.Quality), 100, updateFrequency, false);
            valueBars[Value.Type.Yield].UpdateValue(Value.Type.Yield, (int)weed.GetValues(Value.Type.Yield), weed.Data.GetItem<StrainItem>().GetRealValue(Value.Type.GrowTime), updateFrequency, false);

            updateFrequency = GrowManager.UpdateFrequency;

            // Every active boost's remaining time is brought up to date against the pot data
            // before visibility is decided.
            foreach (KeyValuePair<Value.Type, BoostData> kvp in weed.Pot.activeBoosts)
                kvp.Value.UpdateTimeRemaining(weed.Pot.Data);

            foreach (KeyValuePair<Value.Type, BoostStatBar> kvp in boostBars)
            {
                BoostData boost = null;
                if (weed.Pot.activeBoosts.TryGetValue(kvp.Key, out boost) && boost.timeReamining > 0)
                {
                    boost.UpdateTimeRemaining(weed.Pot.Data);

                    // The content fitter is only refreshed when a bar actually changes visibility,
                    // not on every redraw.
                    if (!kvp.Value.gameObject.activeInHierarchy)
                    {
                        kvp.Value.gameObject.SetActive(true);
  
                        if (contentFitter)
                            contentFitter.RefreshSize();
                    }

                    kvp.Value.RefreshViews(boost);
                }
                else
                {
                    if (kvp.Value.gameObject.activeInHierarchy)
                    {
                        kvp.Value.gameObject.SetActive(false);

                        if (contentFitter)
                            contentFitter.RefreshSize();
                    }
                }
            }
        }
    }
}
