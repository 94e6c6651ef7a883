// Stand-in for Doozy's UIView and its show/hide behaviours: Show/Hide set the view active or not and raise the behaviour's callbacks; nothing animates.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine.UI
{
    public enum VisibilityState { Visible, NotVisible, Hiding, Showing }

    [Serializable]
    public class UIViewBehavior
    {
        public bool InstantAnimation;
        public UnityEvent OnStarted = new UnityEvent();
        public UnityEvent OnFinished = new UnityEvent();
        internal void Run() { OnStarted.Invoke(); OnFinished.Invoke(); }
    }

    public class UIView : MonoBehaviour
    {
        public string ViewCategory = "General";
        public string ViewName = "";
        public UIViewBehavior ShowBehavior = new UIViewBehavior();
        public UIViewBehavior HideBehavior = new UIViewBehavior();
        public VisibilityState Visibility { get; private set; } = VisibilityState.Visible;
        public bool IsVisible => Visibility == VisibilityState.Visible;
        public bool IsHidden => Visibility == VisibilityState.NotVisible;
        public static event Action<UIView, VisibilityState> OnVisibilityChanged;

        /// <summary>
        /// instantAction is ignored, and Visibility never passes through Showing or Hiding, which
        /// Doozy reports while its animations run.
        /// </summary>
        public virtual void Show(bool instantAction = false)
        {
            gameObject.SetActive(true);
            Visibility = VisibilityState.Visible;
            ShowBehavior.Run();
            OnVisibilityChanged?.Invoke(this, Visibility);
        }

        public virtual void Hide(bool instantAction = false)
        {
            Visibility = VisibilityState.NotVisible;
            HideBehavior.Run();
            OnVisibilityChanged?.Invoke(this, Visibility);
            gameObject.SetActive(false);
        }

        public void Toggle() { if (IsVisible) Hide(); else Show(); }
    }
}
