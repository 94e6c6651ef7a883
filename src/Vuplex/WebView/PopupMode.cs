namespace Vuplex.WebView {

    /// <summary>
    /// Determines whether popups are enabled and how they are handled.
    /// </summary>
    public enum PopupMode {

        /// <summary>
        /// The original web view loads any popups, allowing the window.opener reference to work normally.
        /// This is the most common case, since popups are typically used for content like web page ads.
        /// </summary>
        LoadInOriginalWebView,

        /// <summary>
        /// Each popup gets a new web view.
        /// </summary>
        LoadInNewWebView,

        /// <summary>
        /// The web view notifies you when a popup is requested without loading it.
        /// You can then decide how to load the popup.
        /// </summary>
        NotifyWithoutLoading,
    }
}
