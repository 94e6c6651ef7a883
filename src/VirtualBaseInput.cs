using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Remaps the real mouse onto the screen of the camera that renders into the RawImage, so UI inside
/// that texture gets pointer events.
/// </summary>
public class VirtualBaseInput : BaseInput
{
    [SerializeField] protected Camera UICamera;
    [SerializeField] protected RectTransform RawImageRectTrans;
    [SerializeField] protected Camera RenderToTextureCamera;

    // Store the real cursor position in this variable
    public Vector2 CursorPosition = Vector2.zero;

    /// <summary>
    /// Every read overwrites CursorPosition with the remapped point.
    /// </summary>
    public override Vector2 mousePosition
    {
        get
        {
            // 1. Calculate the position of the mouse cursor within the RawImage.
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(RawImageRectTrans, Input.mousePosition, UICamera,
                out localPoint);

            // 2. Translate this position to a value between 0 and 1, representing the position on the map.
            CursorPosition = Rect.PointToNormalized(RawImageRectTrans.rect, localPoint);

            // 3. Translate the relative position to a point within the rendered texture.
            CursorPosition = RenderToTextureCamera.ViewportToScreenPoint(CursorPosition);

            // 4. Replace the actual position of the mouse cursor wth these new coordinates
            return CursorPosition;
        }
    }
}
