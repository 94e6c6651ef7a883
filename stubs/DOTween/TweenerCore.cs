// Stand-in for DOTween's TweenerCore: tweens a value from its getter to an end value through its setter, ending exactly on the end value.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal Func<T2, T2, float, T2> lerp;
        internal Func<T2, T2, T2> add, sub;
        internal Func<T1, T2> toT2 = v => (T2)(object)v;
        internal Func<T2, T1> toT1 = v => (T1)(object)v;
        // Keeps the axes the tween does not change at the target's current value.
        internal Func<T2, T2, T2> axis;
        // For punch and shake: the value at time t around the start value; such tweens end on their start value.
        internal Func<T2, float, T2> curve;
        // Adjusts the end value once the start value is known (shortest rotation).
        internal Func<T2, T2, T2> fixEnd;

        internal override void Startup()
        {
            startValue = toT2(getter());
            if (curve != null) endValue = startValue;
            else
            {
                if (isRelative && add != null) endValue = add(startValue, endValue);
                if (axis != null) endValue = axis(startValue, endValue);
                if (fixEnd != null) endValue = fixEnd(startValue, endValue);
            }
            if (sub != null) changeValue = sub(endValue, startValue);
        }

        internal override void SetFrom(bool relative)
        {
            var current = toT2(getter());
            var from = relative && add != null ? add(current, endValue) : endValue;
            if (axis != null) from = axis(current, from);
            setupDone = true;
            startValue = from;
            endValue = current;
            if (sub != null) changeValue = sub(endValue, startValue);
            isRelative = false;
            setter(toT1(from));
        }

        internal override void Apply(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            T2 s = startValue, e = endValue;
            if (loopType == LoopType.Incremental && add != null)
                for (int i = 0; i < loop; i++) { s = add(s, changeValue); e = add(e, changeValue); }
            T2 v = curve != null ? (t <= 0f || t >= 1f ? s : curve(s, t)) : t <= 0f ? s : t >= 1f ? e : lerp(s, e, Eased(t));
            if (axis != null) v = axis(toT2(getter()), v);
            setter(toT1(v));
        }
    }
}
