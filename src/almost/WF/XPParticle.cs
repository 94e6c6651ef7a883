/*
 * Flies an XP label from one point to another over one second, then shrinks it to zero over half a
 * second, invoking the caller's callback as the shrink begins.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;
using DG.Tweening;
using DG.Tweening.Plugins;
 
namespace almost.WF
{
    public class XPParticle : MonoBehaviour
    {
        public Text xpText;

        private System.Action onComplete;
        private int xp;

        public void Show(Vector3 from, Vector3 to, int xp, System.Action onComplete)
        {
            this.xp = xp;
            this.onComplete = onComplete;
            // Scale is reset to one so that a particle shrunk by an earlier run shows again.
            this.transform.localScale = Vector3.one;
            this.transform.position = from;
            this.xpText.text = xp.ToString();
            transform.DOLocalMove(to, 1f).OnComplete(() =>
            {
                transform.DOScale(0f, 0.5f).OnStart(OnComplete);
            });
        }

        private void OnComplete()
        {
            this.onComplete.Invoke();
        }
    }
}
