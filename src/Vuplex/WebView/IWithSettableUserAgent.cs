namespace Vuplex.WebView {
    /// <summary>
    /// Interface for web views that support setting the user agent string.
    /// </summary>
    public interface IWithSettableUserAgent {

        /// <summary>
        /// Sets the user agent to the platform default mobile or desktop user agent.
        /// </summary>
        /// <param name="mobile">Whether to set the default mobile or desktop user agent.</param>
        void SetUserAgent(bool mobile);

        /// <summary>
        /// Sets the user agent to the specified string.
        /// </summary>
        /// <param name="userAgent">User agent string.</param>
        void SetUserAgent(string userAgent);
    }
}
