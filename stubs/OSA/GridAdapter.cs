// Stand-in for OSA's GridAdapter and GridParams: one cell views holder per item, made from the cell prefab and filled by UpdateCellViewsHolder.
using System;
using UnityEngine;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    [Serializable]
    public class GridConfig
    {
        public RectTransform CellPrefab;
        public int MaxCellsPerGroup = -1;
    }

    [Serializable]
    public class GridParams : BaseParams
    {
        public GridConfig Grid = new GridConfig();
    }

    public abstract class GridAdapter<TParams, TCellVH> : OSA<TParams, TCellVH>
        where TParams : GridParams, new()
        where TCellVH : CellViewsHolder, new()
    {
        public int CellsCount => GetItemsCount();

        protected override TCellVH CreateViewsHolder(int itemIndex)
        {
            var vh = new TCellVH();
            vh.Init(_Params.Grid.CellPrefab, _Params.Content, itemIndex);
            return vh;
        }

        protected override void UpdateViewsHolder(TCellVH newOrRecycled) => UpdateCellViewsHolder(newOrRecycled);
        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);
    }
}
