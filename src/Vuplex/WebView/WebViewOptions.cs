namespace Vuplex.WebView {

	/**
	 * <summary>
	 * Options that alter the behavior of a web view.
	 * </summary>
	 */
	public struct WebViewOptions {

		/// <summary>
		/// A `MouseButton.Left` click activates but does not give focus to the web page.
		/// </summary>
		public bool clickWithoutStealingFocus;

		/// <summary>
		/// As a struct, a default WebViewOptions has every flag false and preferredPlugins null.
		/// </summary>
		public bool disableVideo;

		/// <summary>
		/// Plugins to prioritize instead of the default plugin for a given platform.
		/// </summary>
		public WebPluginType[] preferredPlugins;
	}
}
