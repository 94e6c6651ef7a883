/*
 * Internal contract for plugins that can switch a touch screen keyboard on or off.
 */
namespace Vuplex.WebView {

    internal interface IPluginWithTouchScreenKeyboard {

        void SetTouchScreenKeyboardEnabled(bool enabled);
    }
}
