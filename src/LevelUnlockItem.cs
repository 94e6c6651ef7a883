/*
 * Displays an unlocked item's icon and upper-cased name, then fades in two canvas groups one after
 * another, ignoring Unity's time scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUnlockItem : MonoBehaviour
{
    public Image icon;
    public Text itemName;
    public CanvasGroup cg;
    public CanvasGroup cg2;

    public void Init(Sprite sprite, string itemName)
    {
        icon.sprite = sprite;
        this.itemName.text = itemName.ToUpper();
    }

    public void FadeIn(float time, float delay)
    {
        // The second fade waits for the first to finish plus 1.5 s. With time 0.5 and delay 1, it
        // finishes at 3.5 s.
        cg.DOFade(1, time).SetDelay(delay).OnComplete(() =>
        {
            cg2.DOFade(1, time).SetDelay(1.5f).SetUpdate(true);
        }).SetUpdate(true);
    }
}
