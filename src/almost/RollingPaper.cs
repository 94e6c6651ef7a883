/*
 * Visual state of a paper on the table. On enable the filter is hidden and the weed is scaled to
 * zero. ShowFilter drops the filter in from 0.2 above, SetWeedSize tweens the weed scale, and
 * SetBlend passes the roll amount on.
 */
using UnityEngine;
using DG.Tweening;

namespace almost
{
    public class RollingPaper : MonoBehaviour
    {
        public GameObject filter;
        public GameObject weed;
        public JointBlendBase blend;
        public GameObject jointTarget;

        void OnEnable()
        {
            if (filter != null)
                filter.SetActive(false);
            weed.transform.localScale = Vector3.zero;
        }

        public void ShowFilter()
        {
            if (filter != null)
            {
                // The local position is saved first so the tween returns the filter to its
                // original spot.
                var pos = filter.transform.localPosition;
                filter.transform.position += Vector3.up * 0.2f;
                filter.SetActive(true);
                filter.transform.DOLocalMove(pos, 0.5f);
            }
        }

        public void SetWeedSize(float size)
        {
            weed.transform.DOScale(size, 0.3f);
        }

        public void SetBlend(float amount)
        {
           blend.SetBendAmount(amount);
        }
    }
}
