/*
 * Second layout of the plant info panel, with the same build, show, hide and subscription flow as
 * WeedInfoUI. It adds a grow-time bar, the strain category and icon, a seed preview and a status
 * tag. Its boost bars also fall back to the plant's active infections when the pot has no boost of
 * that type.
 */
using System.Collections.Generic;
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class WeedInfoUIV2 : InfoUI
    {

        protected Dictionary<Value.Type, ValueProgressBar2> valueBars = new Dictionary<Value.Type, ValueProgressBar2>();
        protected Dictionary<Value.Type, BoostStatBar> boostBars = new Dictionary<Value.Type, BoostStatBar>();

        public Text plantName;
        public Text strainType;
        public Image strainImage;
        public Image seedPreview;

        protected WeedObject weed;

        public GameObject progressValuePrefab;
        public GameObject boostValuePrefab;

        public Transform progressParent;
        public Transform boostParent;

        public List<Value> mainValues;
        public List<Value> boostValues;

        protected override void Initialize()
        {
            if (isInitialized)
                return;
            isInitialized = true;

            foreach (Value v in mainValues)
            {
                ValueProgressBar2 tmp = Instantiate(progressValuePrefab, progressParent).GetComponent<ValueProgressBar2>();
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

        public override bool IsCompatibleBO(BO bo)
        {
            // Same rule as WeedInfoUI: unpicked plants only.
            return bo is WeedObject && !(bo as WeedObject).IsPickedUp;
        }

        private float updateFrequency = 0;

        public virtual void OnWeedChanged(WeedObject weed)
        {
            if (this.weed != weed)
                return;

            plantName.text = weed.Data.Item.ItemName.ToUpper();
            // The tag is chosen in order: a dead plant gets a black "[DEAD PLANT]" whatever the
            // pot, otherwise a busted pot gets "[BUSTED POT!]", otherwise there is no tag.
            strainType.text = weed.Data.Item.category.CategoryName.ToUpper()+ (weed.IsDead ? weed.ColorString("#000000FF", "   [DEAD PLANT]") : weed.Pot != null && weed.Pot.IsBusted ? weed.ColorString("#EC7F5FFF", "   [BUSTED POT!]") : "");
            strainImage.sprite = weed.Data.Item.category.icon;
            seedPreview.sprite = weed.Data.Item.preview;

            updateFrequency = 0;
            OnDataChanged(weed);
        }

        public virtual void OnDataChanged(WeedObject weed)
        {
            // Skipped when another plant is set or this plant has no pot, since every bar below
            // reads pot data.
            if (this.weed != weed || weed.Pot == null)
                return;

            // Both remaining and total grow time are divided by 1 plus the pot's BoostGrow
            // percentage; with a boost of 25 and growTime 100, the total shows as 100 / 1.25 = 80.
            // Only this bar passes true as the last argument.
            valueBars[Value.Type.GrowTime].UpdateValue(Value.Type.GrowTime, (int)(weed.GetValues(Value.Type.GrowTime) / (1 + weed.Pot.GetBoostValue(Value.Type.BoostGrow) * 0.01f)), (int)(weed.Data.growTime / (1 + weed.Pot.GetBoostValue(Value.Type.BoostGrow) * 0.01f)), updateFrequency, true);
            valueBars[Value.Type.WaterRemaining].UpdateValue(Value.Type.WaterRemaining, (int)weed.GetValues(Value.Type.WaterRemaining), (int)weed.Pot.WaterCapacity, updateFrequency, false);
            valueBars[Value.Type.Quality].UpdateValue(Value.Type.Quality, (int)weed.GetValues(Value.Type.Quality), 100, updateFrequency, false);
            // Yield is rounded rather than truncated, so 2.6 shows as 3 where the other bars would
            // show 2.
            valueBars[Value.Type.Yield].UpdateValue(Value.Type.Yield, Mathf.RoundToInt(weed.GetValues(Value.Type.Yield)), weed.Data.GetItem<StrainItem>().GetRealValue(Value.Type.GrowTime), updateFrequency, false);

            // After the first redraw following a plant change, later redraws pass
            // GrowManager.UpdateFrequency instead of 0.
            updateFrequency = GrowManager.UpdateFrequency;

            foreach (KeyValuePair<Value.Type, BoostData> kvp in weed.Pot.activeBoosts)
                kvp.Value.UpdateTimeRemaining(weed.Pot.Data);

            foreach (KeyValuePair<Value.Type, BoostStatBar> kvp in boostBars)
            {
                BoostData boost = null;
                // The pot's boost is checked first, and the plant's infections are only searched
                // when the pot has no entry for that type. A found entry with no time left falls
                // through to hiding the bar.
                if (weed.Pot.activeBoosts.TryGetValue(kvp.Key, out boost) || weed.activeInfections.TryGetValue(kvp.Key,out boost))
                {
                    if (boost.timeReamining > 0)
                    {
                        boost.UpdateTimeRemaining(weed.Pot.Data);

                        if (!kvp.Value.gameObject.activeInHierarchy)
                        {
                            kvp.Value.gameObject.SetActive(true);
                        }

                        kvp.Value.RefreshViews(boost);
                        // continue skips the hiding step below for a bar that stays visible.
                        continue;
                    }
                }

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
