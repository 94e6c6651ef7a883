// Stand-in for DOTween's static entry (To, Sequence, Kill, Complete, ...) and its hidden updater: a MonoBehaviour made on first use whose Update advances every tween.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit { IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity); }

    public class DOTween : IDOTweenInit
    {
        public static readonly string Version = "stand-in";
        public static bool useSafeMode = true;
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;
        static DOTween instance;

        /// <summary>
        /// recycleAllByDefault is ignored here, so tweens are never pooled, unlike DOTween, which
        /// can reuse killed tweens when recycling is on.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
            Updater();
            return instance ??= new DOTween();
        }
        public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { SetTweensCapacity(tweenersCapacity, sequencesCapacity); return this; }
        /// <summary>
        /// Only grows the capacity of one shared tween list; DOTween itself sets separate limits
        /// for tweeners and sequences.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { if (tweens.Capacity < tweenersCapacity + sequencesCapacity) tweens.Capacity = tweenersCapacity + sequencesCapacity; }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b);
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b, (a, b) => a - b);
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Make<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b, (a, b) => a - b);
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b);
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => a + b, (a, b) => a - b);
        public static TweenerCore<Quaternion, Quaternion, NoOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
            => Make<Quaternion, Quaternion, NoOptions>(getter, setter, endValue, duration, Quaternion.SlerpUnclamped, (a, b) => a * b, (a, b) => Quaternion.Inverse(b) * a);
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        public static Sequence Sequence() { var s = new Sequence(); Add(s); return s; }

        internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add, Func<T2, T2, T2> sub) where TO : struct, IPlugOptions
        {
            var t = new TweenerCore<T1, T2, TO> { getter = getter, setter = setter, endValue = endValue, duration = Math.Max(0f, duration), lerp = lerp, add = add, sub = sub };
            Add(t);
            return t;
        }

        static void Add(Tween t)
        {
            Updater();
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Updater()
        {
            if (updater != null) return;
            tweens.Clear();
            var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<DOTweenComponent>();
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Engine.Exceptions.Add(e); Debug.LogException(e); }
        }

        internal static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.sequenceParent != null) continue;
                if (useSafeMode && t.target is UnityEngine.Object o && o == null) { t.DoKill(); continue; }
                try { t.Advance((t.isIndependentUpdate ? unscaledDelta : scaledDelta) * timeScale); }
                catch (Exception e) { Engine.Exceptions.Add(e); Debug.LogException(e); t.DoKill(); }
            }
        }

        static bool Matches(Tween t, object targetOrId) => t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId));
        static Tween[] Find(object targetOrId) => tweens.Where(t => t.sequenceParent == null && Matches(t, targetOrId)).ToArray();

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Length;
        }
        public static int KillAll(bool complete = false)
        {
            var all = tweens.Where(t => t.sequenceParent == null).ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }
        /// <summary>
        /// withCallbacks is ignored here and in CompleteAll; in DOTween it decides whether
        /// callbacks inside completed sequences fire.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false) { var f = Find(targetOrId); foreach (var t in f) t.DoComplete(); return f.Length; }
        public static int CompleteAll(bool withCallbacks = false) { var f = tweens.Where(t => t.sequenceParent == null).ToArray(); foreach (var t in f) t.DoComplete(); return f.Length; }
        public static int Play(object targetOrId) { var f = Find(targetOrId); foreach (var t in f) t.Play(); return f.Length; }
        public static int Pause(object targetOrId) { var f = Find(targetOrId); foreach (var t in f) t.Pause(); return f.Length; }
        public static int Restart(object targetOrId, bool includeDelay = true) { var f = Find(targetOrId); foreach (var t in f) t.Restart(includeDelay); return f.Length; }
        public static int Rewind(object targetOrId, bool includeDelay = true) { var f = Find(targetOrId); foreach (var t in f) t.DoRewind(includeDelay); return f.Length; }
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) => Find(targetOrId).Any(t => !t.isComplete && (!alsoCheckIfIsPlaying || t.isPlaying));
        public static int TotalPlayingTweens() => tweens.Count(t => t.active && t.isPlaying && t.sequenceParent == null);
        public static List<Tween> TweensByTarget(object target, bool playingOnly = false) { var f = Find(target).Where(t => !playingOnly || t.isPlaying).ToList(); return f.Count == 0 ? null : f; }

        public static void Clear(bool destroy = false)
        {
            foreach (var t in tweens.ToArray()) { t.active = false; t.isPlaying = false; }
            tweens.Clear();
            if (destroy && updater != null) { UnityEngine.Object.Destroy(updater.gameObject); updater = null; }
        }

        internal static void Forget(DOTweenComponent c) { if (updater == c) { updater = null; tweens.Clear(); } }
    }

}

namespace DG.Tweening.Core
{
    // The hidden object that runs the tweens on the Unity stand-in's frames.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        void OnDestroy() => DOTween.Forget(this);
    }
}
