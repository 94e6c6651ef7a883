namespace Vuplex.WebView {

	/**
	 * <summary>
	 * Represents a mouse button.
	 * </summary>
	 */
	public enum MouseButton {

		/**
		 * <summary>
		 * The left mouse button.
		 * </summary>
		 */
		Left,

		/**
		 * <summary>
		 * The right mouse button.
		 * </summary>
		 */
		Right,

		/**
		 * <summary>
		 * The middle mouse button.
		 * </summary>
		 */
		Middle
	}
}
