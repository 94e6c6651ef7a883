/*
 * Switches targetGameObject on each "OnNight" broadcast, so it is active either at night or by
 * day.
 */
using Opsive.Shared.Events;
using UnityEngine;

public class OnNightEnabler : MonoBehaviour
{
    public GameObject targetGameObject; 
    public bool enableWhenNight;

    private void OnEnable()
    {
        EventHandler.RegisterEvent<bool>("OnNight", OnNight);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent<bool>("OnNight", OnNight);
    }

    private void OnNight(bool isNight)
    {
        // Same as enableWhenNight == isNight: true/true and false/false enable the object.
        bool enable = (enableWhenNight && isNight) || (!enableWhenNight && !isNight);
        targetGameObject.SetActive(enable);
    }
}
