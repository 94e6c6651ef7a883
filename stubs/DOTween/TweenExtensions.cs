// Stand-in for DOTween's control methods (TweenExtensions): Play, Pause, Restart, Rewind, Complete, Kill and the state queries.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isPlaying || t.isComplete) return t;
            t.isPlaying = true;
            if (t.started) DOTween.Fire(t.onPlay);
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || !t.isPlaying) return t;
            t.isPlaying = false;
            DOTween.Fire(t.onPause);
            return t;
        }
        public static void TogglePause(this Tween t) { if (t != null && t.isPlaying) t.Pause(); else t.Play(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.isPlaying = false;
            t.DoRewind(includeDelay);
            t.isPlaying = true;
        }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (t != null && t.active) t.DoRewind(includeDelay); }
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }
        /// <summary>
        /// withCallbacks is ignored in this stub, whereas in DOTween it decides whether a
        /// Sequence's inner callbacks fire on the way to the end.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks) { if (t != null) t.DoComplete(); }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active) return;
            t.GotoElapsed(to);
            t.isPlaying = andPlay && !t.isComplete;
        }
        public static void PlayForward(this Tween t) => t.Play();

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.isComplete;
        public static bool IsInitialized(this Tween t) => t != null && t.started;
        public static float Delay(this Tween t) => t.delay;
        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? (t.loops < 0 ? Mathf.Infinity : t.duration * t.loops) : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) => includeLoops ? t.elapsed : t.elapsed - t.completedLoops * t.duration;
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true) => t.duration <= 0f ? 1f : includeLoops && t.loops > 0 ? t.elapsed / (t.duration * t.loops) : (t.elapsed - t.completedLoops * t.duration) / t.duration;
        public static int CompletedLoops(this Tween t) => t.completedLoops;
        public static int Loops(this Tween t) => t.loops;
    }
}
