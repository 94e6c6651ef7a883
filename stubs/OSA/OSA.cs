// Stand-in for OSA's list adapter (OSA<TParams, TViewsHolder>) and its parameters: every item gets its own views holder, made by CreateViewsHolder and filled by UpdateViewsHolder; nothing is virtualised or scrolled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    [Serializable]
    public class BaseParams
    {
        public RectTransform Content;
        public RectTransform Viewport;
        public float ContentSpacing;
        public float DefaultItemSize = 100f;
    }

    public interface IOSA
    {
        bool IsInitialized { get; }
        int GetItemsCount();
        void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
        void Refresh(bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
    }

    public abstract class OSA<TParams, TItemViewsHolder> : MonoBehaviour, IOSA
        where TParams : BaseParams, new()
        where TItemViewsHolder : AbstractViewsHolder
    {
        [SerializeField] protected TParams _Params = new TParams();
        protected readonly List<TItemViewsHolder> _VisibleItems = new List<TItemViewsHolder>();
        int itemsCount;

        public TParams Parameters => _Params;
        public bool IsInitialized { get; private set; }
        public event Action Initialized;
        public int VisibleItemsCount => _VisibleItems.Count;

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void Start() => Init();

        public virtual void Init()
        {
            if (IsInitialized) return;
            if (_Params.Content == null) _Params.Content = transform as RectTransform;
            IsInitialized = true;
            Initialized?.Invoke();
        }

        public int GetItemsCount() => itemsCount;
        public TItemViewsHolder GetItemViewsHolder(int vhIndex) => vhIndex >= 0 && vhIndex < _VisibleItems.Count ? _VisibleItems[vhIndex] : null;
        public TItemViewsHolder GetItemViewsHolderIfVisible(int itemIndex) => _VisibleItems.Find(vh => vh.ItemIndex == itemIndex);

        public virtual void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            this.itemsCount = Math.Max(0, itemsCount);
            if (_Params.Content == null) _Params.Content = transform as RectTransform;
            while (_VisibleItems.Count > this.itemsCount)
            {
                var vh = _VisibleItems[_VisibleItems.Count - 1];
                _VisibleItems.RemoveAt(_VisibleItems.Count - 1);
                if (vh.root != null) { vh.root.gameObject.SetActive(false); Destroy(vh.root.gameObject); }
            }
            for (int i = _VisibleItems.Count; i < this.itemsCount; i++) _VisibleItems.Add(CreateViewsHolder(i));
            Refresh();
        }

        public virtual void Refresh(bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            for (int i = 0; i < _VisibleItems.Count; i++)
            {
                _VisibleItems[i].ItemIndex = i;
                UpdateViewsHolder(_VisibleItems[i]);
            }
        }

        public virtual void InsertItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            if (index < 0 || index > this.itemsCount) throw new ArgumentOutOfRangeException(nameof(index));
            ResetItems(this.itemsCount + itemsCount, contentPanEndEdgeStationary, keepVelocity);
        }

        public virtual void RemoveItems(int index, int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            if (index < 0 || index + itemsCount > this.itemsCount) throw new ArgumentOutOfRangeException(nameof(index));
            ResetItems(this.itemsCount - itemsCount, contentPanEndEdgeStationary, keepVelocity);
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);
        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);
    }
}

namespace Com.TheFallenGames.OSA.CustomParams
{
    [Serializable]
    public class BaseParamsWithPrefab : Core.BaseParams
    {
        public RectTransform ItemPrefab;
    }
}
