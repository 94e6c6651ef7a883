/*
 * Forwards pointer enter and exit on this element as an OnHover true or false event on
 * onHoverTarget, so another object can react to hovering here.
 */
using UnityEngine;
using Opsive.Shared.Events;
using UnityEngine.EventSystems;

public class OnHoverUI : MonoBehaviour, IPointerEnterHandler , IPointerExitHandler
{
    public GameObject onHoverTarget;
    public void OnPointerEnter(PointerEventData eventData)
    {
        EventHandler.ExecuteEvent<bool>(onHoverTarget, "OnHover", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        EventHandler.ExecuteEvent<bool>(onHoverTarget, "OnHover", false);
    }
}
