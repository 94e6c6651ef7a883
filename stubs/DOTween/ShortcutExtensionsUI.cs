// Stand-in for DOTween's UI shortcut extensions (DOTweenModuleUI): RectTransform, Graphic, Image and Text tweens to their end state.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static TweenerCore<Vector2, Vector2, VectorOptions> V2(RectTransform target, Vector2 end, float d, AxisConstraint axis)
        {
            var t = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, end, d).SetTarget(target);
            t.plugOptions.axisConstraint = axis;
            if (axis == AxisConstraint.X) t.axis = (cur, v) => new Vector2(v.x, cur.y);
            else if (axis == AxisConstraint.Y) t.axis = (cur, v) => new Vector2(cur.x, v.y);
            return t;
        }

        /// <summary>
        /// The snapping argument here and in the four shortcuts below is ignored, so values are
        /// never rounded to whole numbers, whereas DOTween rounds them when snapping is true.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) => V2(target, endValue, duration, AxisConstraint.None);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) => V2(target, new Vector2(endValue, 0f), duration, AxisConstraint.X);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) => V2(target, new Vector2(0f, endValue), duration, AxisConstraint.Y);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) => DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration).SetTarget(target);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false) => ShortcutExtensions.V3(target, () => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) => ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) => ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) => ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) => ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) => ShortcutExtensions.F(target, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) => ShortcutExtensions.C(target, () => target.color, x => target.color = x, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) => ShortcutExtensions.Alpha(target, () => target.color, x => target.color = x, endValue, duration);
    }
}
