// Stand-in for Vuplex's event argument types (EventArgs<T>, pointer, scroll, keyboard, download, popup, URL and progress events).
using System;
using UnityEngine;

namespace Vuplex.WebView
{
    public class EventArgs<T> : EventArgs
    {
        public readonly T Value;
        public EventArgs(T value) => Value = value;
    }

    public class PointerOptions
    {
        public MouseButton Button = MouseButton.Left;
        public int ClickCount = 1;
        public bool PreventStealingFocus;
    }

    public class PointerEventArgs : EventArgs
    {
        public MouseButton Button = MouseButton.Left;
        public int ClickCount = 1;
        public Vector2 Point;
        public PointerOptions ToPointerOptions() => new PointerOptions { Button = Button, ClickCount = ClickCount };
    }

    public class ScrolledEventArgs : EventArgs
    {
        public readonly Vector2 Point;
        public readonly Vector2 ScrollDelta;
        public ScrolledEventArgs(Vector2 scrollDelta, Vector2 point) { ScrollDelta = scrollDelta; Point = point; }
    }

    public class KeyboardInputEventArgs : EventArgs
    {
        public readonly string Value;
        public readonly KeyModifier Modifiers;
        public KeyboardInputEventArgs(string value, KeyModifier modifiers) { Value = value; Modifiers = modifiers; }
    }

    public class DownloadChangedEventArgs : EventArgs
    {
        public readonly string ContentType, FilePath, Id;
        public readonly float Progress;
        public readonly ProgressChangeType Type;
        public readonly string Url;
        public DownloadChangedEventArgs(string contentType, string filePath, string id, float progress, ProgressChangeType type, string url)
        { ContentType = contentType; FilePath = filePath; Id = id; Progress = progress; Type = type; Url = url; }
    }

    public class PopupRequestedEventArgs : EventArgs
    {
        public readonly string Url;
        public readonly IWebView WebView;
        public PopupRequestedEventArgs(string url, IWebView webView) { Url = url; WebView = webView; }
    }

    public class UrlChangedEventArgs : EventArgs
    {
        public readonly string Url;
        public UrlChangedEventArgs(string url) => Url = url;
    }

    public class ProgressChangedEventArgs : EventArgs
    {
        public readonly ProgressChangeType Type;
        public readonly float Progress;
        public ProgressChangedEventArgs(ProgressChangeType type, float progress) { Type = type; Progress = progress; }
    }
}
