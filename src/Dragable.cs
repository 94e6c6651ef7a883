/*
 * UI drag handlers move the object to the pointer's screen position when a drag starts and on each
 * drag event. IsDragged tracks the drag, and overridable start and stop hooks let subclasses
 * react.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Dragable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	protected bool IsDragged;
	public void OnBeginDrag(PointerEventData eventData)
	{
		var pos = eventData.position;

		transform.position = pos;

		IsDragged = true;
		OnDragStart();
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		var pos = eventData.position;

		transform.position = pos;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		IsDragged = false;
		OnDragStop();
	}

	protected virtual void OnDragStart()
	{
	}

	protected virtual void OnDragStop()
	{
	}
}
