/*
 * Shows the achievements that are not hidden in a recycled scroll list, and exposes that list as a
 * section with a title and a music track. Each time the component is enabled, the list is rebuilt
 * from the achievement manager once the scroller has finished initializing. The scroller then
 * creates a few holders and reuses them, filling each one from the data helper by its current item
 * index. Holders locate their child views by fixed paths inside the item prefab.
 */
using Com.TheFallenGames.OSA.Core;
using com.ootii.Messages;
using Doozy.Engine.Progress;
using frame8.Logic.Misc.Other.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost.WF
{  
    public class AchievementListAdapter : Com.TheFallenGames.OSA.Core.OSA<Com.TheFallenGames.OSA.CustomParams.BaseParamsWithPrefab, AchievementHolder>, ISection
    {
        public string title;
        public string music;
        /// <summary>
        /// Source of the rows: every achievement whose IsHidden is false is listed, in the
        /// manager's order, each time the list is rebuilt.
        /// </summary>
        public AchievementManager achievementManager;

        public string Title { get { return title; } }

        public string Music { get { return music; } }

        /// <summary>
        /// Stays null until PopulateList runs, so AddItemsAt, RemoveItemsFrom and SetItems can only
        /// be used after the list has been populated once.
        /// </summary>
        public Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<Achievement> Data { get; private set; }


        /// <summary>
        /// Toggling the whole GameObject runs OnEnable/OnDisable, so showing the section again
        /// rebuilds the list from current achievement state.
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        #region OSA implementation
        protected override void Start()
        {
            base.Start();

        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Before initialization the fill waits for the Initialized event; if the scroller is
            // already initialized it runs at once.
            Initialized += PopulateList;

            if (IsInitialized)
                PopulateList();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        private void PopulateList()
        {
            // Unsubscribing first means the handler never stays attached after running, so
            // repeated enables do not stack extra calls.
            Initialized -= PopulateList;

            // Initialize our Data helper
            Data = new Com.TheFallenGames.OSA.DataHelpers.SimpleDataHelper<Achievement>(this);
            // This automatically refreshes the adapter and displays the items
            SetItems(achievementManager.achievements.FindAll(a => !a.IsHidden) );
        }


        /// <summary>
        /// Called by the scroller when it needs another row object; holders are later reused for
        /// other indices, so no item data is bound here.
        /// </summary>
        protected override AchievementHolder CreateViewsHolder(int itemIndex)
        {
            var instance = new AchievementHolder();
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex);
            return instance;
        }

        protected override void UpdateViewsHolder(AchievementHolder holder)
        {
            // ItemIndex changes whenever a holder is recycled, so the model is looked up again on
            // every update rather than cached in the holder.
            var model = Data[holder.ItemIndex];
            holder.previewImage.texture = model.icon;
            holder.titleText.text = model.Title;
            // Unlocked rows show a full bar and required over required, e.g. required 10 gives "10
            // / 10" whatever current holds; locked rows show current over required, e.g. 3 and 10
            // give "3 / 10" with the bar set from Progress.
            if(model.IsUnlocked == true)
            {
                holder.progress.SetProgress(1f);
                holder.progtext.text = model.required.ToString() + " / " + model.required.ToString();

                holder.unlockedImage.gameObject.SetActive(true);
            }
            else
            {
                holder.progress.SetProgress(model.Progress);
                holder.progtext.text = model.current.ToString() + " / " + model.required.ToString();
                holder.unlockedImage.gameObject.SetActive(false);
                // The description is lowercased and wrapped in quotes, and is written only for
                // locked rows.
                holder.descText.text = "\"" + model.Description.ToLower() + "\"";
            }
        }
        #endregion

        #region Public data modification methods
        /// <summary>
        /// The data helper inserts into its list and tells the scroller, which redraws affected
        /// rows.
        /// </summary>
        public void AddItemsAt(int index, IList<Achievement> items)
        {
            Data.InsertItems(index, items);
        }

        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count);
        }

        public void SetItems(IList<Achievement> items)
        {
            Data.ResetItems(items);
        }
        #endregion
    }

    /// <summary>
    /// Caches the row's child components; each path is relative to the prefab root and must match
    /// that hierarchy exactly.
    /// </summary>
    public class AchievementHolder : BaseItemViewsHolder
    {
        public Text titleText;
        public Text descText;
        public Progressor progress;
        public Text progtext;
        public RawImage previewImage;
        public Image unlockedImage;
        public override void CollectViews()
        {
            base.CollectViews();

            root.GetComponentAtPath("Main/TitleText", out titleText);
            root.GetComponentAtPath("Main/Description", out descText);
            root.GetComponentAtPath("Main/Progress", out progress);
            root.GetComponentAtPath("Main/Progress/Bgr/ProgressText", out progtext);

            root.GetComponentAtPath("Unlocked", out unlockedImage);
            root.GetComponentAtPath("Preview/Icon", out previewImage);
        }
    }

}
