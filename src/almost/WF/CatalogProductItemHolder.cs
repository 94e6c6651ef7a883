/*
 * Catalog grid cell holder. After the base CollectViews, it finds the preview image, the lock
 * image and the button under the child paths Preview, Locked and Button.
 */
using UnityEngine.UI;
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using frame8.Logic.Misc.Other.Extensions;

namespace almost.WF
{
    public class CatalogProductItemHolder : CellViewsHolder
    {
        public Image previewImage;
        public Image locked;
        public Button button;
        public override void CollectViews()
        {
            base.CollectViews();
            views.GetComponentAtPath("Preview", out previewImage);
            views.GetComponentAtPath("Locked", out locked);
            views.GetComponentAtPath("Button", out button);
        }
    }
}
