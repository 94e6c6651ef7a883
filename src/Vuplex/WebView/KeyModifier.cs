using System;

namespace Vuplex.WebView {

    /// <summary>
    /// Key modifier that can be used with the `KeyDown()` and `KeyUp()` methods
    /// of prefabs like `WebViewPrefab` and `CanvasWebViewPrefab`.
    /// </summary>
    /// <remarks>
    /// <para>
    /// You can combine these values using the "bitwise or" operator
    /// e.g. `KeyModifier.Shift | KeyModifier.Control`.
    /// </para>
    /// </remarks>
    [Flags]
    public enum KeyModifier {

        /// <summary>
        /// None of the modifier keys.
        /// </summary>
        None = 0,

        /// <summary>
        /// The Shift modifier key.
        /// </summary>
        Shift = 1,

        /// <summary>
        /// The Control (Ctrl) modifier key.
        /// </summary>
        Control = 2,

        /// <summary>
        /// The Alt (Option on macOS) modifier key.
        /// </summary>
        Alt = 4,

        /// <summary>
        /// The Meta (Command on macOS) modifier key.
        /// </summary>
        Meta = 8,
    }
}
