namespace Vuplex.WebView {

	/**
	 * <summary>
	 * Represents a progress change.
	 * </summary>
	 */
	public enum ProgressChangeType {

		/**
		 * <summary>
		 * A download or page load has been started.
		 * </summary>
		 */
		Started,

		/**
		 * <summary>
		 * A download or page load has been finished.
		 * </summary>
		 */
		Finished,

		/**
		 * <summary>
		 * There has been a failure when downloading or loading a web page.
		 * </summary>
		 */
		Failed,

		/**
		 * <summary>
		 * The page load has progressed.
		 * </summary>
		 */
		Updated
	}
}
