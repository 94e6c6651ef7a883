/*
 * Waits for "OnGameReady", then reads the current Enviro sky state once to pick OnDay or OnNight;
 * each of these stores IsNight and broadcasts it.
 */
using Opsive.Shared.Events;
using UnityEngine;

public class EnviroEventListener : MonoBehaviour
{
    public bool IsNight {get; set;}

    private void OnEnable()
    {
        EventHandler.RegisterEvent("OnGameReady", OnReady);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent("OnGameReady", OnReady);
    }

    private void OnReady()
    {
        //It won't have changed from it's starting value
        if (EnviroSkyMgr.instance.IsNight()) { OnNight(); }
        else { OnDay(); }
    }

    public void OnDay()
    {
        IsNight = false;
        // Day is reported through the same "OnNight" event with false, so listeners handle both
        // states in one handler.
        EventHandler.ExecuteEvent("OnNight", false);
    }

    public void OnNight()
    {
        IsNight = true;
        EventHandler.ExecuteEvent("OnNight", true);
    }
}
