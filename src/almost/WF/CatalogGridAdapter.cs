using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using Com.TheFallenGames.OSA.DataHelpers;
using frame8.Logic.Misc.Other.Extensions;
using UnityEngine.UI;
using com.ootii.Messages;

namespace almost.WF
{
    /// <summary>
    /// Catalog section that lists every product in a grid. Locked products show as black
    /// silhouettes and cannot be tapped.
    /// </summary>
    public class CatalogGridAdapter : GridAdapter<GridParams, CatalogProductItemHolder>, ISection
    {
        public string title;
        public string music;
        public string Title => title;
        public string Music => music;

        public MR mr;
        public SimpleDataHelper<ProductItem> Data { get; private set; }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        protected override void Start()
        {
            base.Start();          

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Created once and kept across disables. Every enable reloads the full product list
            // from the database.
            if (Data == null)
                Data = new SimpleDataHelper<ProductItem>(this, true);

            SetItems(mr.db.products);
        }


        protected override void OnDisable()
        {
            base.OnDisable();
        }


        protected override void UpdateCellViewsHolder(CatalogProductItemHolder holder)
        {
            var model = Data[holder.ItemIndex];

            holder.previewImage.sprite = model.sprite;
            holder.locked.gameObject.SetActive(!model.IsUnlocked);
            // Locked products draw their sprite in black and show the lock overlay.
            holder.previewImage.color = (model.IsUnlocked) ? Color.white : Color.black;         

            // remove all event listeners first
            holder.button.onClick.RemoveAllListeners();
            // Cells are reused for other items, so old click handlers are cleared above. Locked
            // items get no handler at all.
            if (model.IsUnlocked)
            {
                holder.button.onClick.AddListener(() =>
                {
                    MessageDispatcher.SendMessage(this, "onShowProduct", model);
                });
            }
        }

        /// <summary>
        /// index follows List.InsertRange rules: it must be between 0 and Count, or the call
        /// throws.
        /// </summary>
        public void AddItemsAt(int index, IList<ProductItem> items)
        {
            Data.List.InsertRange(index, items);
            Data.NotifyListChangedExternally(false); // no need to call this at every modif operation, but it's good to call it at least once when all ops are done
        }

        /// <summary>
        /// index and count follow List.RemoveRange rules and throw when they fall outside the list.
        /// </summary>
        public void RemoveItemsFrom(int index, int count)
        {
            Data.List.RemoveRange(index, count);
            Data.NotifyListChangedExternally(false); // no need to call this at every modif operation, but it's good to call it at least once when all ops are done
        }

        public void SetItems(IList<ProductItem> items)
        {
            Data.ResetItems(items, false);
        }
    }
}
