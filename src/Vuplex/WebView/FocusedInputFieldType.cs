namespace Vuplex.WebView {

    /// <summary>
    /// The type of the input field that is focused.
    /// </summary>
    public enum FocusedInputFieldType {

        /// <summary>
        /// Text is zero, so an unset value reads as Text rather than None.
        /// </summary>
        Text,

        None
    }
}
