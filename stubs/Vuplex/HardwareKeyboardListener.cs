// Stand-in for Vuplex's demo HardwareKeyboardListener: no keyboard is read here; whoever feeds keys calls KeyDown/KeyUp and the events are raised.
using System;
using UnityEngine;

namespace Vuplex.WebView.Demos
{
    public class HardwareKeyboardListener : MonoBehaviour
    {
        public event EventHandler<KeyboardInputEventArgs> KeyDownReceived;
        public event EventHandler<KeyboardInputEventArgs> KeyUpReceived;

        public static HardwareKeyboardListener Instantiate() => new GameObject("HardwareKeyboardListener").AddComponent<HardwareKeyboardListener>();

        public void KeyDown(string key, KeyModifier modifiers = KeyModifier.None) => KeyDownReceived?.Invoke(this, new KeyboardInputEventArgs(key, modifiers));
        public void KeyUp(string key, KeyModifier modifiers = KeyModifier.None) => KeyUpReceived?.Invoke(this, new KeyboardInputEventArgs(key, modifiers));
    }
}
