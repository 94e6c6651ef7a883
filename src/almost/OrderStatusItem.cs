/*
 * Status view for one order: a progress fill driven by the public progress value, and, when
 * fullSize is set, an extended panel previewing the order's items in fixed holder slots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class OrderStatusItem : ItemHolder<OrderData>
    {
        public Image progressImage;

        public GameObject extendedPanel;
        public Transform listParent;
        [HideInInspector]
        public bool fullSize;

        public float progress;

        public GameItemHolder[] holders;

        public override void OnInit(ListAdapter<OrderData> listAdapter, OrderData item)
        {
            base.OnInit(listAdapter, item);

            if (fullSize)
            {
                extendedPanel.SetActive(true);
                GenerateItemPreviewList();
            }
            else
            {
                extendedPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Fills slots in order and hides the rest, e.g. 3 holders and 2 items leave the third
        /// hidden; items beyond the slots are not shown.
        /// </summary>
        void GenerateItemPreviewList()
        {
            for (int i = 0; i < holders.Length; i++)
            {
                if(item != null && item.inventory.Count > i)
                {
                    holders[i].gameObject.SetActive(true);
                    holders[i].OnInit(null, item.inventory[i]);
                }
                else
                {
                    holders[i].gameObject.SetActive(false);
                }            
            }
        }

        /// <summary>
        /// progress is set by the caller before this runs.
        /// </summary>
        public override void RefreshViews()
        {
            base.RefreshViews();
            progressImage.fillAmount = progress;
        }
    }
}
