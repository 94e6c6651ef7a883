/*
 * Fading menu panel that starts hidden and is shown or hidden by Menu.ShowWindow with unscaled 0.5
 * s fades. isHiding marks a fade-out in progress, so a later show can interrupt it.
 */
using UnityEngine;
using DG.Tweening;

namespace almost
{
    public class MenuWindow : MonoBehaviour
    {
        private CanvasGroup cg;

        public bool IsShown { get { return gameObject.activeInHierarchy; } }

        protected Menu menu;

        private bool isHiding;

        private void Awake()
        {
            cg = GetComponent<CanvasGroup>();
            cg.alpha = 0.0f;
            gameObject.SetActive(false);
        }

        public virtual void Show(Menu menu, bool isShow)
        {
            this.menu = menu;
            // Returns early when the window is already in the requested state: shown and not
            // fading out, or hidden, or already fading out.
            if (isShow && IsShown && !isHiding || !isShow && (!IsShown || isHiding))
            {
                return;
            }

            if (isShow)
            {
                // Killing the tween cancels a pending fade-out, so its callback cannot deactivate
                // the window after this show.
                cg.DOKill();
                isHiding = false;
                gameObject.SetActive(true);
                cg.DOFade(1.0f, 0.5f).SetUpdate(true);
            }
            else
            {
                isHiding = true;
                cg.DOFade(0.0f, 0.5f).OnComplete(delegate 
                {
                    isHiding = false;
                    gameObject.SetActive(false);
                }).SetUpdate(true);
            }
        }
    }
}
