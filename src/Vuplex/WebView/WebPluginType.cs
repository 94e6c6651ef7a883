namespace Vuplex.WebView {

    /// <summary>
    /// Available web view plugins for different platforms.
    /// </summary>
    public enum WebPluginType {

        /// <summary>
        /// Android WebView platform.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_ANDROID` scripting define.
        /// </para>
        /// </remarks>
        Android,

        /// <summary>
        /// A custom version of Android WebView that includes support for [GeckoView](https://developer.vuplex.com/webview/GeckoView).
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_ANDROID_GECKO` scripting define.
        /// </para>
        /// </remarks>
        AndroidGecko,

        /// <summary>
        /// iOS / WKWebView platform.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_IOS` scripting define.
        /// </para>
        /// </remarks>
        iOS,

        /// <summary>
        /// macOS / WKWebView platform, supporting macOS versions 10.10 and higher.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_MAC` scripting define.
        /// </para>
        /// </remarks>
        Mac,

        /// <summary>
        /// Mock WebView implementation that renders a visually distinctive
        /// exception raster message and can be used on any platform.
        /// </summary>
        /// <remarks>
        /// <para>
        /// You can use <see cref="WebViewPrefab.ExceptionMessageSupplier"/>
        /// to customize the message.
        /// </para>
        /// </remarks>
        Mock,

        /// <summary>
        /// Windows / Chromium Embedded Framework (CEF) platform.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_WINDOWS` scripting define.
        /// </para>
        /// </remarks>
        Windows,

        /// <summary>
        /// Universal Windows Platform with WebGL support.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note that the WebView can be compiled out of the project
        /// by removing the project's `VUPLEX_WEBVIEW_UWP_WEBGL` scripting define.
        /// </para>
        /// </remarks>
        UniversalWindowsPlatform,
    };
}
