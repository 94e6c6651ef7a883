/*
 * Overlay contract: shown or hidden through an OverlayManager, and identified by an ID and a name.
 */
namespace almost
{
    public interface IOverlay
    {
        void Show(OverlayManager manager, bool isShow);

        int ID { get; }

        string OverlayName { get; }
    }
}
