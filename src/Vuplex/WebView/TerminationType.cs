namespace Vuplex.WebView {

	/// <summary>
	/// Represents the possible types of termination reasons passed to the `ProcessTerminated` event.
	/// </summary>
	public enum TerminationType {

		/// <summary>
		/// The web content process has crashed.
		/// </summary>
		Crashed,

		/// <summary>
		/// The web content process was intentionally killed.
		/// </summary>
		Killed
	}
}
