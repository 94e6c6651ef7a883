/*
 * Shows or hides the fire object when "EnableFire" is raised on this GameObject with a bool,
 * listening only while enabled.
 */
using UnityEngine;

public class LighterScript : MonoBehaviour
{
    public GameObject fire;

    protected void OnEnable()
    {
        Opsive.Shared.Events.EventHandler.RegisterEvent<bool>(gameObject, "EnableFire", EnableFire);
    }

    protected void OnDisable()
    {
        Opsive.Shared.Events.EventHandler.UnregisterEvent<bool>(gameObject, "EnableFire", EnableFire);
    }

    public void EnableFire(bool isEnable)
    {
        fire.SetActive(isEnable);
    }
}
