/*
 * Pops an options panel in and out with DOTween scale animations, and offers restore-purchase and
 * reset-progress actions through Doozy popups and MessageDispatcher messages. Hiding keeps its
 * tween in a field so that a second hide is ignored while one is playing. The object is
 * deactivated only once that hide tween completes.
 */
using UnityEngine;
using com.ootii.Messages;
using UnityEngine.Events;
using DG.Tweening;
using Doozy.Engine.UI;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

namespace almost.WF
{
    public class OptionsUI : MonoBehaviour
    {
        private DG.Tweening.Tweener tweener;
        public void Show()
        {
            this.ShowAnim();
        }
        public void Hide()
        {
            this.HideAnim();
        }

        private void ShowAnim()
        {
            if (this.gameObject.activeInHierarchy)
                return;
            // Stops any tween left on the transform so the pop-in starts cleanly from zero scale.
            this.transform.DOKill();
            this.gameObject.transform.localScale = Vector3.zero;
            this.gameObject.SetActive(true);
            this.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        private void HideAnim()
        {
            // Returns early when the panel is already hidden or while the previous hide tween is
            // still running; && binds tighter than ||.
            if (!this.gameObject.activeInHierarchy || this.tweener != null && this.tweener.IsPlaying())
                return;
            this.tweener = this.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        public void RestorePurchases()
        {
            var popup = UIPopup.GetPopup("Notification");
            popup.Data.SetLabelsTexts("Trying to restore your Purchases");
            UIPopupManager.ShowPopup(popup);
            MessageDispatcher.SendMessage("restorePurchases");
            // The return value of AppStore.RestorePurchases is sent as the message data.
            MessageDispatcher.SendMessage(this, "onPurchasesRestored", AppStore.RestorePurchases());
        }

        public void ResetGame()
        {
            UIPopup popup = UIPopup.GetPopup("Dialog");
            popup.Data.SetLabelsTexts(new string[]
            {
                "Reset Game Progress?",
                "WARNING: This will permanantelly delete your current progress!"
            });
            popup.Data.SetButtonsLabels(new string[]
            {
                "RESET IT",
                "NO WAY",
            });
            // Callbacks pair with button labels by position: the first button, RESET IT, sends
            // ResetGame, and the second only logs.
            popup.Data.SetButtonsCallbacks(new UnityEngine.Events.UnityAction[]
            {
                () =>
                {
                    Debug.Log("Resetting Game");
                    MessageDispatcher.SendMessage("ResetGame");
                },
                () =>
                {
                    Debug.Log("Resetting Canceled");
                }
            });
            UIPopupManager.ShowPopup(popup);
        }
    }
}
