/*
 * Hides the listed canvas groups on enable and fades them in when the named event fires.
 */
using UnityEngine;
using Opsive.Shared.Events;
using DG.Tweening;
using UnityEngine.UI;

public class FadeUIOnReady : MonoBehaviour
{
    public string eventName;
    public CanvasGroup[] cgs;

    void OnEnable()
    {
        foreach (var c in cgs)
        {
            c.alpha = 0;
        }
        EventHandler.RegisterEvent(eventName, OnEvent);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent(eventName, OnEvent);
    }

    private void OnEvent()
    {
        foreach (var c in cgs)
        {
            // Tweens alpha to 1 over one second.
            c.DOFade(1, 1);
        }
    }
}
