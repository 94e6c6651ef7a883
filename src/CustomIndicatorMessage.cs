/*
 * Handles the HUD navigation system's indicator radius events. It shows a named custom transform
 * on the element's indicator on entering the radius and hides it on leaving. Only Indicator-type
 * events act; a missing indicator or transform is skipped.
 */
using SickscoreGames.HUDNavigationSystem;
using UnityEngine;

public class CustomIndicatorMessage : MonoBehaviour
{
    public void OnIndicatorEnterRadius(HUDNavigationElement element, NavigationElementType type)
    {
        // show custom indicator transform
        ShowCustomIndicatorTransform(element, type, true);
    }

    public void OnIndicatorLeaveRadius(HUDNavigationElement element, NavigationElementType type)
    {
        // hide custom indicator transform
        ShowCustomIndicatorTransform(element, type, false);
    }

    private void ShowCustomIndicatorTransform(HUDNavigationElement element, NavigationElementType type, bool visible)
    {
        if (!type.Equals(NavigationElementType.Indicator)) { return; }

        if (element.Indicator != null)
        {
            Transform customTransform = element.Indicator.GetCustomTransform("hintz");

            if (customTransform != null)
            {
                customTransform.gameObject.SetActive(visible);
            }
        }
    }
}
