// Stand-in for DOTween's Tween and Tweener: time after delay split into loops, callbacks fired as the time passes, Kill/Complete/Rewind/Restart.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;
        public bool isRelative;
        public float easeOvershootOrAmplitude = 1.70158f, easePeriod;
        public TweenCallback onPlay, onPause, onRewind, onStart, onUpdate, onStepComplete, onComplete, onKill;

        internal float duration, delay, elapsedDelay, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal bool isIndependentUpdate, autoKill = DOTween.defaultAutoKill, isPlaying = true, active = true;
        internal bool setupDone, started, isComplete, delayComplete;
        internal Sequence sequenceParent;

        // Takes the start values from the target; the first time only.
        internal void Setup() { if (!setupDone) { setupDone = true; Startup(); } }
        internal virtual void Startup() { }
        // Sets the target's value for time fraction t (0..1, not yet eased) of loop number loop.
        internal abstract void Apply(int loop, float t);
        internal float FullDuration => delay + (loops < 0 ? duration : duration * loops);

        internal float Eased(float t) => t <= 0f ? 0f : t >= 1f ? 1f : EaseCurve.Evaluate(easeType, t, easeOvershootOrAmplitude);

        internal void Advance(float dt)
        {
            if (!active || !isPlaying) return;
            dt *= timeScale;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            GotoElapsed(elapsed + dt);
        }

        // Moves to time t after the delay, applying the value and firing OnStart/OnUpdate/OnStepComplete/OnComplete on the way.
        internal void GotoElapsed(float t)
        {
            if (!active || isComplete) return;
            delayComplete = true;
            if (!started)
            {
                started = true;
                Setup();
                DOTween.Fire(onPlay);
                DOTween.Fire(onStart);
                if (!active) return;
            }
            if (t < 0f) t = 0f;
            elapsed = t;
            int steps = 0;
            bool done = false;
            while (loops < 0 || completedLoops < loops)
            {
                if (elapsed < (completedLoops + 1) * duration) break;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { done = true; break; }
                steps++;
                if (duration <= 0f) break;
            }
            if (done) Apply(completedLoops - 1, 1f);
            else Apply(completedLoops, duration > 0f ? (elapsed - completedLoops * duration) / duration : 1f);
            DOTween.Fire(onUpdate);
            for (int i = 0; i < steps && active; i++) DOTween.Fire(onStepComplete);
            if (!done || !active) return;
            isComplete = true;
            isPlaying = false;
            DOTween.Fire(onStepComplete);
            DOTween.Fire(onComplete);
            if (autoKill && sequenceParent == null) DoKill();
        }

        internal void DoComplete()
        {
            if (!active || isComplete) return;
            // With infinite loops this stub moves the target to the end of the current loop and
            // leaves the tween running, whereas DOTween's Complete has no effect on a tween with
            // infinite loops.
            if (loops < 0) { Setup(); Apply(completedLoops, 1f); return; }
            GotoElapsed(duration * loops);
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            OnKilled();
            DOTween.Fire(onKill);
        }

        internal void DoRewind(bool includeDelay)
        {
            ApplyRewind();
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
            if (includeDelay) { elapsedDelay = 0f; delayComplete = delay <= 0f; }
            if (isPlaying) { isPlaying = false; DOTween.Fire(onPause); }
            DOTween.Fire(onRewind);
        }

        internal virtual void ApplyRewind() { if (setupDone) Apply(0, 0f); }
        internal virtual void OnKilled() { }
        internal void ResetForParent() { elapsed = 0f; completedLoops = 0; isComplete = false; elapsedDelay = 0f; delayComplete = false; }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }
}
