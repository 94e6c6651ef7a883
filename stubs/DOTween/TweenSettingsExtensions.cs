// Stand-in for DOTween's chain methods (TweenSettingsExtensions): settings and callbacks that return the tween, and the Sequence builders.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (t != null) t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null && !t.started) t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = overshoot; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = amplitude; t.easePeriod = period; } return t; }
        /// <summary>
        /// This stub ignores the flag and never recycles tweens, whereas DOTween uses it to decide
        /// whether a killed tween is pooled for reuse.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable = true) where T : Tween => t;
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.isIndependentUpdate = isIndependentUpdate; return t; }
        /// <summary>
        /// The updateType argument is dropped in this stub, so Late, Fixed and Manual make no
        /// difference, whereas DOTween updates the tween in the loop that updateType names.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween => t.SetUpdate(isIndependentUpdate);
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t.started) return t;
            t.delay = Mathf.Max(0f, delay);
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.setupDone) t.isRelative = isRelative; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static T From<T>(this T t) where T : Tweener { if (t != null && !t.started) t.SetFrom(false); return t; }
        public static T From<T>(this T t, bool isRelative) where T : Tweener { if (t != null && !t.started) t.SetFrom(isRelative); return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.AddAtEnd(t);
        public static Sequence Prepend(this Sequence s, Tween t) { if (t == null || !t.active || t.sequenceParent != null) return s; s.Shift(t.FullDuration); return s.Add(0f, t); }
        public static Sequence Join(this Sequence s, Tween t) => s.AddAtLast(t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.AddInterval(interval);
        public static Sequence PrependInterval(this Sequence s, float interval) => s.Shift(interval);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.AddCallback(s.duration, callback);
        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) => s.AddCallback(0f, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.AddCallback(atPosition, callback);
    }
}
