/*
 * Contract for web views that can turn a native on-screen keyboard on or off.
 */
namespace Vuplex.WebView {
    public interface IWithNativeOnScreenKeyboard {

        void SetNativeOnScreenKeyboardEnabled(bool enabled);
    }
}
