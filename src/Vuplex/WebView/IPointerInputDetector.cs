using System;
using UnityEngine;

namespace Vuplex.WebView {

    public interface IPointerInputDetector {

        /// <summary>
        /// Event that fires when there's a pinter drag on the webview.
        /// The event argument, `EventArgs<Vector2>`, contains the normalized
        /// (i.e. between 0-1) coordinates for the start of the drag.
        /// </summary>
        event EventHandler<EventArgs<Vector2>> BeganDrag;

        /// <summary>
        /// These events use the same Vector2 payload type as BeganDrag, while PointerExited alone
        /// carries no event data.
        /// </summary>
        event EventHandler<EventArgs<Vector2>> Dragged;
        event EventHandler<PointerEventArgs> PointerDown;
        event EventHandler PointerExited;
        event EventHandler<EventArgs<Vector2>> PointerMoved;
        event EventHandler<PointerEventArgs> PointerUp;
        event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Determines whether to send pointer moved messages to the WebView.
        /// </summary>
        bool PointerMovedEnabled { get; set; }
    }
}
