/*
 * Animates a cash label. Show restores full scale and opacity, places the label at the start point
 * and sets its text. It then moves the label to the target over one second, replays the fade, and
 * calls onComplete when the move ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace almost.WF
{
    public class CashParticle : MonoBehaviour
    {
        public Text cashText;
        public DOTweenAnimation fadeAnim;
        public CanvasGroup cg;
        public void Show(Vector3 from, Vector3 to, string cash, Action onComplete)
        {
            transform.localScale = Vector3.one;
            transform.position = from;
            cg.alpha = 1;
            cashText.text = cash;
            transform.DOMove(to, 1f).OnComplete(()=> { onComplete.Invoke(); });
            fadeAnim.DORewindAndPlayNext();
        }
    }
}
