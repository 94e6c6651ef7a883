/*
 * Enables the assigned AudioListener when the global "OnGameReady" event fires, registering the
 * handler in Awake and unregistering it in OnDestroy.
 */
using Opsive.Shared.Events;
using UnityEngine;

public class EnableAudioListenerOnReady : MonoBehaviour
{
    public AudioListener listener;

    private void Awake()
    {
        EventHandler.RegisterEvent("OnGameReady", new System.Action(OnReady));
    }

    void OnReady()
    {
        listener.enabled = true;
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent("OnGameReady", new System.Action(OnReady));
    }

}
