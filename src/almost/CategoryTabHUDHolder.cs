/*
 * Tab holder that marks selection by toggling one background image. Inverted tabs show activeBGR
 * while selected, and normal tabs show inactiveBGR while not selected.
 */
namespace almost
{
    using Opsive.Shared.Events;
    using UnityEngine;
    using UnityEngine.UI;

    public class CategoryTabHUDHolder : CategoryTabHolder
    {
        public Image activeBGR;
        public Image inactiveBGR;
        public bool invertedTab;

        public override void OnInit(ListAdapter<Category> listAdapter, Category item)
        {
            base.OnInit(listAdapter, item);
            // Every tab starts deselected after init.
            Select(false);
        }

        public override void Select(bool isSelect)
        {
            isSelected = isSelect;

            // Each mode touches only its own image; the other image keeps the state the scene gave
            // it.
            if (invertedTab)
            {
                if (activeBGR != null)
                    activeBGR.gameObject.SetActive(isSelected);
            }
            else
            {
                if (inactiveBGR != null)
                    inactiveBGR.gameObject.SetActive(!isSelected);
            }
        }
    }
}
