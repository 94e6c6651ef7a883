namespace Vuplex.WebView {

    /**
     * <summary>
     * Interface for web views that support triggering key down/up events
     * in the web page.
     * </summary>
     * <remarks>
     * <para>
     * Note that the key parameter has the same semantics as the
     * [KeyboardEvent.key](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key)
     * JavaScript event parameter. Two common use cases are using a special character to represent a non-printable key
     * (e.g. `\uE003` represents Backspace as defined
     * [here](https://w3c.github.io/webdriver/#keyboard-actions))
     * and using a directly printable character to represent a printable character,
     * such as `a` or `A`.
     * </para>
     * <para>
     * A full list of possible key values is available [here](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key/Key_Values).
     * </para>
     * </remarks>
     */
    public interface IWithKeyDownAndUp {

        /**
         * <summary>
         * Simulates pressing a key down on the web page.
         * </summary>
         * <remarks>
         * <para>
         * This method has the same semantics as the
         * [KeyboardEvent.key](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key)
         * JavaScript event parameter.
         * </para>
         * <para>If you need to send the modifier keys (shift, control,
         * alt, and meta) to the web page, then you can check out
         * the separate <see cref="WebViewPrefab.KeyDown(string, KeyModifier)"/>
         * prefab and <see cref="CanvasWebViewPrefab.KeyDown(string, KeyModifier)"/>
         * prefab methods.
         * </para>
         * <para>
         * A full list of possible key values is available [here](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key/Key_Values).
         * </para>
         * </remarks>
         */
        void KeyDown(string key, KeyModifier modifiers);

        /// <summary>
        /// Simulates lifting a key up on the web page.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method has the same semantics as the
        /// [KeyboardEvent.key](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key)
        /// JavaScript event parameter.
        /// </para>
        /// <para>If you need to send the modifier keys (shift, control,
        /// alt, and meta) to the web page, then you can check out
        /// the separate <see cref="WebViewPrefab.KeyUp(string, KeyModifier)"/>
        /// prefab and <see cref="CanvasWebViewPrefab.KeyUp(string, KeyModifier)"/>
        /// prefab methods.
        /// </para>
        /// <para>
        /// A full list of possible key values is available [here](https://developer.mozilla.org/en-US/docs/Web/API/KeyboardEvent/key/Key_Values).
        /// </para>
        /// </remarks>
        void KeyUp(string key, KeyModifier modifiers);
    }
}
