namespace Vuplex.WebView {

    /// <summary>
    /// The level of a console message.
    /// </summary>
    public enum ConsoleMessageLevel {

        /// <summary>
        /// Members are listed alphabetically, so their ordinal values do not rank severity.
        /// </summary>
        Debug,

        Error,

        Log,

        Warning
    }
}
