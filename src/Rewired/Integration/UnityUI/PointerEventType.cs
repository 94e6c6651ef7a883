/*
 * Two pointer event kinds for UI input integration: Mouse and Touch.
 */
namespace Rewired.Integration.UnityUI
{
    public enum PointerEventType
    {
        Mouse,
        Touch,
    }
}
