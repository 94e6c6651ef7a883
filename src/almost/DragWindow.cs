/*
 * Lets a UI window be dragged by a handle: pointer events on this object move dragRect, normally
 * the handle's parent, inside that window's parent rectangle. Awake resolves the rectangles, the
 * canvas group and the outermost canvas, and dragging is refused until a callback scheduled one
 * second after each enable sets canDrag. OnBeginDrag records the offset between the window's
 * anchored position and the pointer. OnDrag reapplies that offset on every move and optionally
 * clamps the window, and OnEndDrag restores full opacity.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Opsive.Shared.Game;

namespace almost
{
    public class DragWindow : MonoBehaviour, IDragHandler, IBeginDragHandler,IEndDragHandler,IPointerDownHandler
    {
        public RectTransform dragRect;
        public RectTransform parentRect;
        public CanvasGroup cg;
        private Canvas canvas;
        public bool clampToBounds;
        private Vector2 dragOffset;
        private bool beginDrag;

        private bool canDrag;

        void Awake()
        {
            if (dragRect == null)
            {
                // With no target assigned, the handle's parent is dragged, so the handle must sit
                // directly under the window.
                dragRect = transform.parent.GetComponent<RectTransform>();
            }
            parentRect = dragRect.parent as RectTransform;

            if (cg == null)
            {
                cg = transform.parent.GetComponent<CanvasGroup>();
            }
            canvas = GetCanvas();
        }
        private void OnEnable()
        {
            // canDrag is set from a scheduled callback rather than at once, so a drag that begins
            // within one second of enabling is ignored.
            Opsive.Shared.Game.SchedulerBase.Schedule(1.0f, delegate
            {
                canDrag = true;
            });
        }

        void OnDisable()
        {
            // Ends any drag in progress so the window is not left at half opacity when it is
            // disabled mid-drag.
            OnEndDrag(null);
            canDrag = false;
        }
        private Canvas GetCanvas()
        {
            Canvas[] list= this.gameObject.GetComponentsInParent<Canvas>();
            if(list!=null && list.Length > 0)
            {
                // GetComponentsInParent lists components from this object upward, so the last
                // entry is the outermost canvas.
                return list[list.Length - 1];
            }
            return null;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!canDrag)
            {
                return;
            }
            beginDrag = true;
            cg.alpha = 0.5f;

            Vector2 pointerPostion;
            // A null camera is the form Unity expects for a screen-space overlay canvas.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect,eventData.position,null, out pointerPostion))
            {
                // Example: window at (100, 50) and pointer at (120, 40) in parent space give an
                // offset of (-20, 10), so the grabbed point stays under the pointer.
                dragOffset =dragRect.anchoredPosition-pointerPostion;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!beginDrag)
            {
                return;
            }
            Vector2 pointerPostion;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, eventData.position, null,out pointerPostion))
            {
                pointerPostion += dragOffset;
                dragRect.anchoredPosition = pointerPostion;
            }
            ClampToArea();
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            cg.alpha = 1.0f;
            beginDrag = false;
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            // Any press brings the window to the front, even when no drag follows.
            dragRect.SetAsLastSibling();
        }
        private void ClampToArea()
        {
            if (!clampToBounds)
            {
                return;
            }
            var pos = parentRect.localPosition;
            // The limits subtract the window's own rect edges from the parent's, so the whole
            // window stays inside the parent; they are applied to the local position, not to the
            // anchored position OnDrag sets.
            var minPosition = parentRect.rect.min - dragRect.rect.min;
            var maxPosition = parentRect.rect.max - dragRect.rect.max;
            pos.x = Mathf.Clamp(dragRect.localPosition.x, minPosition.x, maxPosition.x);
            pos.y = Mathf.Clamp(dragRect.localPosition.y, minPosition.y, maxPosition.y);
            dragRect.localPosition = pos;
        }
    }
}
