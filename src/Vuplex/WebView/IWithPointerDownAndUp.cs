namespace Vuplex.WebView {
    /// <summary>
    /// Interface for web views that support triggering `pointerdown` and `pointerup`
    /// events in the web page.
    /// </summary>
    /// <remarks>
    /// <para>
    /// For more information about `pointerdown` and `pointerup` events, see these MDN docs:
    /// </para>
    /// <para>* https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerdown_event</para>
    /// <para>* https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerup_event</para>
    /// </remarks>
    public interface IWithPointerDownAndUp {

        /// <summary>
        /// Simulates pressing the pointer down on the web page, which fires a [`pointerdown` event](https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerdown_event).
        /// </summary>
        /// <param name="point">
        /// The point where the event occurs, with normalized values
        /// relative to the webview dimensions and the origin at the upper left corner.
        /// </param>
        void PointerDown(UnityEngine.Vector2 point);

        /// <summary>
        /// Simulates pressing the pointer down on the web page, which fires a [`pointerdown` event](https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerdown_event).
        /// </summary>
        /// <param name="point">
        /// The point where the event occurs, with normalized values
        /// relative to the webview dimensions and the origin at the upper left corner.
        /// </param>
        /// <param name="options">General information to send along with the event.</param>
        void PointerDown(UnityEngine.Vector2 point, PointerOptions options);

        /// <summary>
        /// Simulates releasing the pointer on the web page, which fires a [`pointerup` event](https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerup_event).
        /// </summary>
        /// <param name="point">
        /// The point where the event occurs, with normalized values
        /// relative to the webview dimensions and the origin at the upper left corner.
        /// </param>
        void PointerUp(UnityEngine.Vector2 point);

        /// <summary>
        /// Simulates releasing the pointer on the web page, which fires a [`pointerup` event](https://developer.mozilla.org/en-US/docs/Web/API/Element/pointerup_event).
        /// </summary>
        /// <param name="point">
        /// The point where the event occurs, with normalized values
        /// relative to the webview dimensions and the origin at the upper left corner.
        /// </param>
        /// <param name="options">General information to send along with the event.</param>
        void PointerUp(UnityEngine.Vector2 point, PointerOptions options);
    }
}
