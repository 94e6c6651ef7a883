using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;


namespace almost
{
    /// <summary>
    /// Death screen: shows the message and respawn cost, then on confirm charges the cost and
    /// respawns the player.
    /// </summary>
    public class LifeComplete : CompleteScreen
    {
        //local reference to the cross icon
        public Transform cross;
        //local reference to the canvasGroups
        public CanvasGroup[] cgs;

        public Text messageText;
        public Text costText;

        public GameObject player;
        public Transform respawnLocation;

        private int cost;


        //ShowUI - all we need is the player and the message we want to display
        public void Show(CompleteMonitor monitor, GameObject player, string message, int cost)
        {
            // Set before anything else so confirmation is ignored until the cross and message are
            // up.
            InProgress = true;
            this.monitor = monitor;
            monitor.ActiveScreen = this;

            this.player = player;
            this.cost = cost;

            Progress = 0;

            //set alpha of all canvas groups to zero
            foreach (CanvasGroup t in cgs)
            {
                t.alpha = 0f;
            }

            //set scale of cross to small
            cross.localScale = Vector3.zero;

            //enable ui
            gameObject.SetActive(true);

            //set the message
            messageText.text = message.ToUpper();

            // A cost of zero or less is shown as free; Hide still passes the stored cost to
            // SpendCash.
            if (cost > 0)
            {
                costText.text = "$" + cost;
            }
            else
            {
                costText.text = "FREE (FOR NOW)";
            }

            //we want to animate the life cross
            DOTween.To(() => Progress, x => Progress = x, 1, 1)
            .OnComplete(() =>
            {

                // These tweens use unscaled time so they still play if the game clock is slowed or
                // stopped.
                cross.DOScale(1, 1).SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    foreach (CanvasGroup t in cgs)
                    {
                        t.DOFade(1, 1).SetEase(Ease.OutCirc).SetUpdate(true);
                    }
                }).SetUpdate(true);


                //cross + message are visible
                InProgress = false;

            })
            .SetUpdate(true);
        }

        public override void Hide()
        {
            InProgress = true;
            base.Hide();

            // If the player cannot pay, the respawn goes ahead with a cost of zero rather than
            // being blocked.
            if (!Singleton<Main>.Instance.SpendCash(cost))
            {
                cost = 0;
            }

            // Listeners get the charged amount, which is zero whenever the spend failed.
            EventHandler.ExecuteEvent("RespawnPlayer", player, cost);

            DOTween.To(() => Progress, x => Progress = x, 0, 1)
            .OnComplete(() =>
            {
                //disable UI
                gameObject.SetActive(false);
                // Another screen may have taken over while this one faded out; only clear the slot
                // if it is still ours.
                if (monitor.ActiveScreen == this)
                {
                    monitor.ActiveScreen = null;
                }

                InProgress = false;
            })
            .SetUpdate(true);
        }
    }
}
