/*
 * Forwards pointer input from a UI RawImage that shows a render texture into an additively loaded
 * scene. Enabling the component loads that scene and finds its camera, and disabling it pauses,
 * clears message dispatching and unloads the scene. Each handler turns the pointer into a
 * normalized point inside the image rect and maps it through the render camera. Clicks raycast
 * through the EventSystem to UI buttons, while pointer-down and drag raycast into 2D colliders.
 * OnBeginDrag caches the drag and end handlers of the hit object, and OnDrag and OnEndDrag use
 * them until the drag ends.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.UI;
using Opsive.Shared.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IDragHandler = UnityEngine.EventSystems.IDragHandler;

public class WeedMergeInput : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler,
    IBeginDragHandler, IEndDragHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField] protected Camera UICamera;
    [SerializeField] protected RectTransform RawImageRectTrans;
    [SerializeField] protected Camera RenderToTextureCamera;
    /// <summary>
    /// Both stay null when OnBeginDrag hits nothing, so OnDrag and OnEndDrag then do nothing.
    /// </summary>
    IDragHandler dragHandler;
    IEndDragHandler endHandler;

    void Start()
    {
    }

    void OnEnable()
    {
        StartCoroutine("StartGame");
    }

    IEnumerator StartGame()
    {
        // A null camera makes ScreenPointToLocalPointInRectangle treat the point as screen space
        // for an overlay canvas.
        UICamera = null;
        yield return new WaitForSeconds(0.5f);
        // The additive load keeps the current scene loaded, and the coroutine waits until loading
        // completes.
        yield return SceneManager.LoadSceneAsync("WeedFactoryGame", LoadSceneMode.Additive);
        yield return new WaitForSeconds(0.1f);
        // Until this runs, the handlers use the serialized camera.
        RenderToTextureCamera = GameObject.Find("WFCamera").GetComponent<Camera>();
    }

    void OnDisable()
    {
        Scene scene = SceneManager.GetSceneByName("WeedFactoryGame");
        // The pause is sent before the listeners are cleared so that current listeners still
        // receive it.
        com.ootii.Messages.MessageDispatcher.SendMessage("Pause", 0f);

        com.ootii.Messages.MessageDispatcher.ClearMessages();
        com.ootii.Messages.MessageDispatcher.ClearListeners();

        SceneManager.UnloadScene(scene);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 localPosition;
        // For example, on a 200x100 rect with a centered pivot, local (50, 0) becomes normalized
        // (0.75, 0.5).
        RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, eventData.position, UICamera,
            out localPosition);
        // PointToNormalized clamps to 0..1, so presses outside the image map to its edge.
        Vector2 normalizedPos = Rect.PointToNormalized(RawImageRectTrans.rect, localPosition);

        // EventSystem raycasters work in screen pixels, so the point is converted to the render
        // camera's screen before the raycast.
        Vector3 pos = RenderToTextureCamera.ViewportToScreenPoint(normalizedPos);
        eventData.position = pos;
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, raycastResults);
        if (raycastResults.Count > 0)
        {
            // A Doozy UIButton click stops the loop, but a plain Button is invoked and the loop
            // continues, so several overlapping Buttons can all fire.
            foreach (var result in raycastResults)
            {
                UIButton butt1 = result.gameObject.GetComponent<UIButton>();
                if (butt1 != null)
                {
                    butt1.ExecuteClick(false);
                    return;
                }
                
                Button butt2 = result.gameObject.GetComponent<Button>();
                if (butt2 != null)
                {
                    butt2.onClick?.Invoke();
                }
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
    }

    public void OnDeselect(BaseEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 localPosition;
        // Takes the live mouse position rather than eventData.position.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, Input.mousePosition, UICamera,
            out localPosition);
        Vector2 normalizedPos = Rect.PointToNormalized(RawImageRectTrans.rect, localPosition);

        Vector3 pos = RenderToTextureCamera.ViewportToWorldPoint(normalizedPos);
        eventData.position = pos;
        // The ray is built from the same normalized point, and Physics2D.Raycast returns the first
        // 2D collider along it.
        Ray ray = RenderToTextureCamera.ViewportPointToRay(normalizedPos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        {
            if (hit.collider != null)
            {
                var dragRealizer = hit.collider.gameObject.GetCachedComponent<IBeginDragHandler>();
                if (dragRealizer != null)
                {
                    dragRealizer.OnBeginDrag(eventData);
                    // Cached so that later drag events reach this object even if the pointer
                    // leaves it.
                    dragHandler = hit.collider.gameObject.GetCachedComponent<IDragHandler>();
                    endHandler = hit.collider.gameObject.GetCachedComponent<IEndDragHandler>();
                }
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragHandler != null)
        {
            Vector2 localPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, Input.mousePosition, UICamera,
                out localPosition);
            Vector2 normalizedPos = Rect.PointToNormalized(RawImageRectTrans.rect, localPosition);

            Vector3 pos = RenderToTextureCamera.ViewportToWorldPoint(normalizedPos);
            eventData.position = pos;
            dragHandler.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (endHandler != null)
        {
            Vector2 localPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, Input.mousePosition, UICamera,
                out localPosition);
            Vector2 normalizedPos = Rect.PointToNormalized(RawImageRectTrans.rect, localPosition);

            Vector3 pos = RenderToTextureCamera.ViewportToWorldPoint(normalizedPos);
            eventData.position = pos;
            endHandler.OnEndDrag(eventData);
            // Cleared so that a drag event without a new begin is ignored.
            dragHandler = null;
            endHandler = null;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, eventData.position, UICamera,
            out localPosition);
        Vector2 normalizedPos = Rect.PointToNormalized(RawImageRectTrans.rect, localPosition);

        Vector3 pos = RenderToTextureCamera.ViewportToScreenPoint(normalizedPos);
        eventData.position = pos;
        Ray ray = RenderToTextureCamera.ViewportPointToRay(normalizedPos);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            // Only the first collider hit receives the pointer-down.
            var handler = hit.collider.gameObject.GetComponent<IPointerDownHandler>();
            if (handler != null)
            {
                handler.OnPointerDown(eventData);
            }
        }
    }
}
