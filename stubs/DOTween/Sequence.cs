// Stand-in for DOTween's Sequence: tweens and callbacks placed on one timeline (Append, Join, Insert, Prepend, intervals) and run in order.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> tweens = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        float lastAppendAt, lastPosition = -1f;
        int lastLoop;

        internal Sequence() { easeType = Ease.Linear; }

        internal Sequence Add(float at, Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return this;
            DOTween.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            if (t.loops < 0) t.loops = 1;
            tweens.Add((at, t));
            if (at + t.FullDuration > duration) duration = at + t.FullDuration;
            return this;
        }

        internal Sequence AddCallback(float at, TweenCallback cb) { callbacks.Add((at, cb)); if (at > duration) duration = at; return this; }
        internal Sequence AddAtEnd(Tween t) { lastAppendAt = duration; return Add(duration, t); }
        internal Sequence AddAtLast(Tween t) => Add(lastAppendAt, t);
        internal Sequence AddInterval(float interval) { duration += interval; return this; }
        internal Sequence Shift(float by)
        {
            for (int i = 0; i < tweens.Count; i++) tweens[i] = (tweens[i].at + by, tweens[i].tween);
            for (int i = 0; i < callbacks.Count; i++) callbacks[i] = (callbacks[i].at + by, callbacks[i].callback);
            duration += by;
            lastAppendAt += by;
            return this;
        }

        internal override void ApplyRewind()
        {
            for (int i = tweens.Count - 1; i >= 0; i--) { var tw = tweens[i].tween; if (tw.setupDone) tw.Apply(0, 0f); tw.ResetForParent(); }
            lastPosition = -1f;
            lastLoop = 0;
        }

        internal override void OnKilled() { foreach (var (_, tw) in tweens) { tw.active = false; tw.isPlaying = false; } }

        internal override void Apply(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float pos = t * duration;
            if (loop != lastLoop || pos < lastPosition)
            {
                lastLoop = loop;
                lastPosition = -1f;
                foreach (var (_, tw) in tweens) { if (tw.setupDone) tw.Apply(0, 0f); tw.ResetForParent(); }
            }
            foreach (var (at, tw) in tweens)
                if (pos >= at && tw.active) { tw.delayComplete = pos - at >= tw.delay; if (tw.delayComplete) tw.GotoElapsed(pos - at - tw.delay); }
            foreach (var (at, cb) in callbacks)
                if (at <= pos && at > lastPosition) DOTween.Fire(cb);
            lastPosition = pos;
        }
    }
}
