/*
 * Row for one mission reward, with a fade-in effect driven by its CanvasGroup. Mission rewards
 * show a fixed sprite and "TASK". Item rewards use the preview image and the item's quantity.
 * Other types use the icon and the reward amount.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace almost
{
    public class MissionRewardHolder : ItemHolder<MissionReward>
    {

        public Image preview;
        public Image icon;
        public Text rewardText;
        public CanvasGroup cg;
        public Sprite mission;
        public override void RefreshViews() {
            base.RefreshViews();
            if ( item.type == MissionReward.Type.Mission ) {
                icon.sprite = mission;
                preview.gameObject.SetActive( false );
                rewardText.text = "TASK";
                return;
            }
            if ( item.type == MissionReward.Type.Item ) {
                preview.sprite = item.Icon;
                icon.gameObject.SetActive( false );
                rewardText.text = item.item.quantity.ToString();
            }
            else {
                icon.sprite = item.Icon;
                preview.gameObject.SetActive( false );
                rewardText.text = item.amount.ToString();

            }

        }

        /// <summary>
        /// Fades to half opacity, not full, after the delay; SetUpdate(true) runs the tween on
        /// unscaled time, so it still plays when timeScale is zero.
        /// </summary>
        public void FadeIn( float time, float delay ) {
            cg.DOFade( 0.5f, time ).SetDelay( delay ).SetEase( Ease.InExpo ).SetUpdate( true );
        }
        public void FadeOut() {
            cg.alpha = 0;
        }
    }
}
