// Stand-in for DOTween's DOVirtual: tweens of a plain value passed to a callback, and delayed calls.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }

        public static Tweener Int(int from, int to, float duration, TweenCallback<int> onVirtualUpdate)
        {
            int v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType) => from + (to - from) * (lifetimePercentage <= 0f ? 0f : lifetimePercentage >= 1f ? 1f : EaseCurve.Evaluate(easeType, lifetimePercentage, 1.70158f));

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback).SetUpdate(ignoreTimeScale).SetAutoKill(true);
    }
}
