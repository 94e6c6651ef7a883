namespace Vuplex.WebView {

    /// <summary>
    /// Determines how dragging is handled.
    /// </summary>
    public enum DragMode {

        /// <summary>
        /// Disabled comes last, so the default value is DragToScroll.
        /// </summary>
        DragToScroll,

        DragWithinPage,

        Disabled
    }
}
