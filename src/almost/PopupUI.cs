/*
 * Shows a modal message with one or two buttons in answer to the ShowPopup event, which carries a
 * title, a message, two button labels and two callbacks. One Progress value from 0 to 1 drives the
 * blur, the lightness and the canvas group alpha. Show and Hide tween it over one second in
 * unscaled time, using this object as the tween target so each new tween replaces the previous
 * one. A button click starts the hide and then runs that button's stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;
using DG.Tweening;

namespace almost
{
    public class PopupUI : MonoBehaviour
    {
        private System.Action okAction;
        private System.Action cancelAction;
        public GameObject parentObject;
        public Text messsage;
        public Text button1;
        public Text button2;
        public Material blurMat;
        public CanvasGroup cg;
        protected CompleteMonitor monitor;
        public Vector2 blurRange;
        public Vector2 lightnessRange;

        public bool InProgress { get; set; }

        private void OnEnable()
        {
            EventHandler.RegisterEvent<string, string, string,string, System.Action, System.Action>("ShowPopup", ShowPopup);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent<string, string, string, string, System.Action, System.Action>("ShowPopup", ShowPopup);
        }
        public void ShowPopup(string title,string message,string button1,string button2,System.Action action1,System.Action action2)
        {
            // Title and message share one upper-cased text, separated by a line break.
            messsage.text = (title + "\n" + message).ToUpper();
            this.button1.text = button1;
            if(string.IsNullOrEmpty(button2))
            {
                // An empty second label hides that button's parent object, leaving a single
                // button.
                this.button2.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                this.button2.transform.parent.gameObject.SetActive(true);
                this.button2.text = button2;
            }
            okAction = action1;
            cancelAction = action2;
            Show();
        }
        public void Button1Click()
        {
            Hide();
            // Hide runs before the callback, so a callback that opens a new popup calls Show
            // afterwards, and Show kills this hide tween.
            okAction?.Invoke();
        }
        public void Button2Click()
        {
            Hide();
            cancelAction?.Invoke();
        }
        public float Blur
        {
            get { return blurMat.GetFloat("_BlurSize"); }
            set { blurMat.SetFloat("_BlurSize", value); }
        }

        public float Lightness
        {
            get { return blurMat.GetFloat("_Lightness"); }
            set { blurMat.SetFloat("_Lightness", value); }
        }

        private float progress;
        public float Progress
        {
            get { return progress;}
            set {
                progress = value;
                // Example: a blurRange of (0, 10) at progress 0.5 gives a blur of 5; alpha equals
                // progress directly.
                Blur = Mathf.Lerp(blurRange.x, blurRange.y, value);
                Lightness = Mathf.Lerp(lightnessRange.x, lightnessRange.y, value);
                cg.alpha = progress;
            }
        }
        private void Show()
        {
            parentObject.SetActive(true);
            // Kills a running hide so its completion callback cannot deactivate the popup after it
            // reappears.
            DOTween.Kill(this);
            DOTween.To(()=> Progress, x=> Progress = x, 1.0f, 1.0f).SetTarget(this).SetUpdate(true);
        }
        private void Hide()
        {
            DOTween.Kill(this);
            DOTween.To(() => Progress, x => Progress = x, 0.0f, 1.0f).SetTarget(this).OnComplete(delegate
            {
                parentObject.SetActive(false);
            }).SetUpdate(true);
        }
    }
}
