using System;

namespace Vuplex.WebView {

    /// <summary>
    /// Interface for web views that support popup windows.
    /// </summary>
    public interface IWithPopups {

        /**
         * <summary>
         * Sets the popup mode, which determines how the web view handles popup windows.
         * </summary>
         */
        void SetPopupMode(PopupMode popupMode);

        /**
         * <summary>
         * Event that fires when a popup window is requested by the web page (e.g. via `window.open()`).
         * </summary>
         * <remarks>
         * <para>
         * If using the prefabs, you can handle the popped up web views by setting the `Popups`
         * property on `WebViewPrefab` or `CanvasWebViewPrefab`. If not using the prefabs,
         * then you can switch the popup mode back to the default if needed by setting it to
         * `PopupMode.LoadInOriginalWebView` via the `SetPopupMode(PopupMode.LoadInOriginalWebView)`
         * method.
         * </para>
         * <para>
         * You can also learn more about the web view popups recipe [here](https://developer.vuplex.com/webview/recipes#popups).
         * </para>
         * </remarks>
         */
        event EventHandler<PopupRequestedEventArgs> PopupRequested;
    }
}
