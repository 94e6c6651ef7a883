// Stand-in for DOTween Pro's DOTweenAnimation: a component set up in the inspector that builds one tween on its target and plays, restarts, rewinds or kills it on request.
using System.Reflection;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation, PunchScale, ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor, CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight }

        public AnimationType animationType;
        public Component target;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1f;
        public RotateMode optionalRotationMode;

        [System.NonSerialized] public Tween tween;

        void Awake() => CreateTween();

        public void CreateTween()
        {
            var tr = target != null ? target.transform : transform;
            Tween t = null;
            // Only the cases below build a tween; Text, PunchRotation, ShakeRotation, the camera
            // types and UIWidthHeight leave t null, so no tween is made, while DOTween Pro
            // animates every type but None.
            switch (animationType)
            {
                case AnimationType.Move: t = tr.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: t = tr.DOLocalMove(endValueV3, duration); break;
                case AnimationType.Rotate: t = tr.DORotate(endValueV3, duration, optionalRotationMode); break;
                case AnimationType.LocalRotate: t = tr.DOLocalRotate(endValueV3, duration, optionalRotationMode); break;
                case AnimationType.Scale: t = tr.DOScale(endValueV3, duration); break;
                case AnimationType.PunchPosition: t = tr.DOPunchPosition(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case AnimationType.PunchScale: t = tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0); break;
                case AnimationType.ShakePosition: t = tr.DOShakePosition(duration, endValueV3, optionalInt0); break;
                case AnimationType.ShakeScale: t = tr.DOShakeScale(duration, endValueV3.x, optionalInt0); break;
                case AnimationType.Fade: t = Property(endValueFloat, true); break;
                case AnimationType.Color: t = Property(endValueColor.a, false); break;
            }
            if (t == null) return;
            // No inspector events such as onComplete are ever invoked, unlike DOTween Pro's
            // component, which fires the ones assigned to it.
            tween = t.SetTarget(gameObject).SetId(id).SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType).SetAutoKill(autoKill).SetUpdate(isIndependentUpdate).SetRelative(isRelative);
            if (isFrom && tween is Tweener tw) tw.From(isRelative);
            if (!autoPlay) tween.Pause();
        }

        // Fade and Color on the target, or on the first component here with a float "alpha" (CanvasGroup) or a Color "color" (Graphic, SpriteRenderer, Light).
        Tween Property(float alpha, bool fadeOnly)
        {
            foreach (var c in target != null ? new[] { target } : GetComponents<Component>())
            {
                var alphaProp = c.GetType().GetProperty("alpha", BindingFlags.Public | BindingFlags.Instance);
                if (alphaProp != null && alphaProp.PropertyType == typeof(float) && alphaProp.CanWrite)
                    return ShortcutExtensions.F(c, () => (float)alphaProp.GetValue(c), x => alphaProp.SetValue(c, x), alpha, duration);
                var colorProp = c.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance);
                if (colorProp == null || colorProp.PropertyType != typeof(Color) || !colorProp.CanWrite) continue;
                return fadeOnly
                    ? ShortcutExtensions.Alpha(c, () => (Color)colorProp.GetValue(c), x => colorProp.SetValue(c, x), alpha, duration)
                    : ShortcutExtensions.C(c, () => (Color)colorProp.GetValue(c), x => colorProp.SetValue(c, x), endValueColor, duration);
            }
            return null;
        }

        public void DOPlay() => DOTween.Play(gameObject);
        public void DOPause() => DOTween.Pause(gameObject);
        public void DOTogglePause() { if (tween != null) tween.TogglePause(); }
        public void DORewind() => DOTween.Rewind(gameObject);
        public void DOComplete() => DOTween.Complete(gameObject);
        public void DOKill() { DOTween.Kill(gameObject); tween = null; }
        /// <summary>
        /// Behaves exactly like DOPlay here; DOTween Pro calls PlayForward instead, which also
        /// turns a tween running backwards around.
        /// </summary>
        public void DOPlayForward() => DOPlay();

        public void DORestart() => DORestart(false);
        public void DORestart(bool fromHere)
        {
            if (tween == null || !tween.IsActive()) { CreateTween(); if (tween == null) return; }
            if (fromHere && tween is Tweener t && t.setupDone && !t.started) t.setupDone = false;
            tween.Restart();
        }

        // Rewinds this animation and plays the next DOTweenAnimation on the same object.
        public void DORewindAndPlayNext()
        {
            var all = GetComponents<DOTweenAnimation>();
            int i = System.Array.IndexOf(all, this);
            tween?.Rewind();
            if (i >= 0 && i + 1 < all.Length && all[i + 1].tween != null) all[i + 1].tween.Play();
        }

        void OnDestroy() { if (tween != null && tween.IsActive()) tween.Kill(); tween = null; }
    }
}
