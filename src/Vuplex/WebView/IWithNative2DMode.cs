using UnityEngine;

namespace Vuplex.WebView {

    /// <summary>
    /// Interface for web views that support native 2D mode.
    /// </summary>
    public interface IWithNative2DMode {

        /// <summary>
        /// Determines whether native 2D mode enabled.
        /// </summary>
        /// <remarks>
        /// <para>To enable native 2D, call `InitInNative2DMode()`.</para>
        /// </remarks>
        bool Native2DModeEnabled { get; }

        /// <summary>
        /// Native 2D mode is entered only through InitInNative2DMode; SetRect and SetVisible then
        /// adjust that same view.
        /// </summary>
        Rect Rect { get; }
        bool Visible { get; }
        void InitInNative2DMode(Rect rect);
        void SetRect(Rect rect);
        void SetVisible(bool visible);
    }
}
