/*
 * Plays the DOTweenAnimation on this object when the "onShelvesReady" message is dispatched.
 * Disable is a public hook that deactivates the whole object.
 */
using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;

public class FadeOnReady: MonoBehaviour
{
    void OnEnable()
    {
        MessageDispatcher.AddListener("onShelvesReady", OnReady);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("onShelvesReady", OnReady);
    }

    void OnReady(IMessage rMessage)
    {
        GetComponent<DOTweenAnimation>().DOPlay();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
