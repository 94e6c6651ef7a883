using UnityEngine;

namespace Vuplex.WebView {

    /// <summary>
    /// Interface for web views that allow a custom pointer to be
    /// rendered over the web page.
    /// </summary>
    public interface IWithMovablePointer {

        /// <summary>
        /// Moves the pointer to the specified coordinates normalized
        /// to the range 0-1, where (0,0) is the top-left corner.
        /// </summary>
        void MovePointer(Vector2 point);
    }
}
