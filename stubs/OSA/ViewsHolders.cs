// Stand-in for OSA's views holders (AbstractViewsHolder, BaseItemViewsHolder, CellViewsHolder): a holder instantiates its item prefab under a parent and collects its views.
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    public abstract class AbstractViewsHolder
    {
        public RectTransform root;
        public int ItemIndex { get; set; }

        public virtual void Init(GameObject rootPrefabGO, RectTransform parent, int itemIndex, bool activateRootGameObject = true, bool callCollectViewsImmediately = true)
        {
            // Without a prefab the item is an empty object, so a list still gets one holder per item.
            var go = rootPrefabGO != null ? Object.Instantiate(rootPrefabGO, parent, false) : new GameObject("Item " + itemIndex, typeof(RectTransform));
            if (rootPrefabGO == null && parent != null) go.transform.SetParent(parent, false);
            root = go.transform as RectTransform;
            ItemIndex = itemIndex;
            if (activateRootGameObject) go.SetActive(true);
            if (callCollectViewsImmediately) CollectViews();
        }

        public void Init(RectTransform rootPrefab, RectTransform parent, int itemIndex, bool activateRootGameObject = true, bool callCollectViewsImmediately = true) =>
            Init(rootPrefab != null ? rootPrefab.gameObject : null, parent, itemIndex, activateRootGameObject, callCollectViewsImmediately);

        public virtual void CollectViews() { }
        public virtual void MarkForRebuild() { }
    }

    public class BaseItemViewsHolder : AbstractViewsHolder { }
}

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    public class CellViewsHolder : Core.AbstractViewsHolder
    {
        // The child that holds the cell's views: a child named "Views" when there is one, else the root itself.
        public RectTransform views;

        public override void CollectViews()
        {
            base.CollectViews();
            views = (root.Find("Views") as RectTransform) ?? root;
        }
    }
}
