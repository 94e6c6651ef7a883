// Stand-in for DOTween's shortcut extensions on Unity's core types (Transform, Camera, Light, Material, Rigidbody, SpriteRenderer, CanvasGroup): each tweens its property to the given end state.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fixed seed makes every run shake through the same offsets, unlike DOTween, whose
        /// shakes draw from Unity's random generator.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(7);

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, AxisConstraint axis = AxisConstraint.None)
        {
            var t = DOTween.To(g, s, end, d).SetTarget(target);
            t.plugOptions.axisConstraint = axis;
            if (axis == AxisConstraint.X) t.axis = (cur, v) => new Vector3(v.x, cur.y, cur.z);
            else if (axis == AxisConstraint.Y) t.axis = (cur, v) => new Vector3(cur.x, v.y, cur.z);
            else if (axis == AxisConstraint.Z) t.axis = (cur, v) => new Vector3(cur.x, cur.y, v.z);
            return t;
        }

        internal static TweenerCore<float, float, FloatOptions> F(object target, DOGetter<float> g, DOSetter<float> s, float end, float d) => DOTween.To(g, s, end, d).SetTarget(target);
        internal static TweenerCore<Color, Color, ColorOptions> C(object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float d) => DOTween.To(g, s, end, d).SetTarget(target);
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, DOGetter<Color> g, DOSetter<Color> s, float end, float d)
        {
            var t = C(target, g, s, new Color(0f, 0f, 0f, end), d);
            t.plugOptions.alphaOnly = true;
            t.axis = (cur, v) => new Color(cur.r, cur.g, cur.b, v.a);
            return t;
        }

        // Rotation through Euler angles; Fast takes the shorter way round on each axis.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rot(Transform target, DOGetter<Quaternion> g, DOSetter<Quaternion> s, Vector3 end, float d, RotateMode mode)
        {
            var t = DOTween.Make<Quaternion, Vector3, QuaternionOptions>(g, s, end, d, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b).SetTarget(target);
            t.plugOptions.rotateMode = mode;
            t.toT1 = Quaternion.Euler;
            t.toT2 = q => q.eulerAngles;
            if (mode == RotateMode.Fast) t.fixEnd = (a, b) => new Vector3(Near(a.x, b.x), Near(a.y, b.y), Near(a.z, b.z));
            else if (mode != RotateMode.FastBeyond360) t.isRelative = true;
            return t;
        }
        static float Near(float from, float to) { float d = Mathf.Repeat(to - from + 180f, 360f) - 180f; return from + d; }

        static Tweener Curve(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Func<Vector3, float, Vector3> curve)
        {
            var t = DOTween.To(g, s, Vector3.zero, d).SetTarget(target);
            t.curve = curve;
            return t;
        }
        static Tweener Punch(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 punch, float d, int vibrato, float elasticity)
            => Curve(target, g, s, d, (start, t) => start + punch * (Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - t) * Mathf.Clamp01(elasticity <= 0f ? 1f : elasticity)));
        /// <summary>
        /// The callers' vibrato and randomness never reach this helper: each update picks a fresh
        /// random offset scaled by strength, whereas DOTween uses vibrato for the number of shakes
        /// and randomness to vary their directions.
        /// </summary>
        static Tweener Shake(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3 strength, bool fadeOut)
            => Curve(target, g, s, d, (start, t) => start + Vector3.Scale(strength, new Vector3(Rand(), Rand(), Rand())) * (fadeOut ? 1f - t : 1f));
        static float Rand() => (float)(shakeRandom.NextDouble() * 2.0 - 1.0);

        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it; in DOTween it rounds
        /// the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => V3(target, () => target.position, x => target.position = x, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.position, x => target.position = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) => V3(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) => V3(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) => V3(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) => V3(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) => V3(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleZ(this Transform target, float endValue, float duration) => V3(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rot(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rot(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration) => DOTween.To(() => target.rotation, x => target.rotation = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) => DOTween.To(() => target.localRotation, x => target.localRotation = x, endValue, duration).SetTarget(target);
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 done = Vector3.zero;
            return DOTween.To(() => done, x => { var step = x - done; done = x; target.localRotation = target.localRotation * Quaternion.Euler(step); }, byValue, duration).SetTarget(target);
        }
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 done = Vector3.zero;
            return DOTween.To(() => done, x => { var step = x - done; done = x; target.rotation = Quaternion.Euler(step) * target.rotation; }, byValue, duration).SetTarget(target);
        }
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return DOTween.To(() => done, x => { var step = x - done; done = x; target.position += step; }, byValue, duration).SetTarget(target);
        }
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) => Punch(target, () => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) => Punch(target, () => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity);
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) => target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) => Shake(target, () => target.localPosition, x => target.localPosition = x, duration, strength, fadeOut);
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) => Shake(target, () => target.localScale, x => target.localScale = x, duration, new Vector3(strength, strength, strength), fadeOut);
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            numJumps = Math.Max(1, numJumps);
            var s = DOTween.Sequence().SetTarget(target);
            s.Append(target.DOMoveX(endValue.x, duration).SetEase(Ease.Linear)).Join(target.DOMoveZ(endValue.z, duration).SetEase(Ease.Linear));
            float startY = 0f, legs = numJumps;
            s.Join(DOTween.To(() => 0f, p => { var pos = target.position; float leg = p * legs % 1f; pos.y = Mathf.Lerp(startY, endValue.y, p) + jumpPower * 4f * leg * (1f - leg); target.position = pos; }, 1f, duration).SetEase(Ease.Linear).OnStart(() => startY = target.position.y));
            return s;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false) => V3(target, () => target.position, target.MovePosition, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration) => F(target, () => target.fieldOfView, x => target.fieldOfView = x, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration) => F(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOIntensity(this Light target, float endValue, float duration) => F(target, () => target.intensity, x => target.intensity = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Light target, Color endValue, float duration) => C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) => C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration) => Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration) => F(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) => C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) => Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) => F(target, () => target.alpha, x => target.alpha = x, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPlay(this Component target) => DOTween.Play(target);
        public static int DORestart(this Component target, bool includeDelay = true) => DOTween.Restart(target, includeDelay);
        public static int DORewind(this Component target, bool includeDelay = true) => DOTween.Rewind(target, includeDelay);
    }
}
