// Replacement for DOTween's UI module (DG.Tweening.DOTweenModuleUI): tweens of UI colours, sizes,
// positions and slider values.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FadeTween(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FadeTween(target, () => target.color, v => target.color = v, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0, endValue), duration,
                (s, e, k) => { Vector2 v = target.anchoredPosition; v.y = DOTween.Snap(DOTween.Lerp(s.y, e.y, k), snapping); return v; });
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => new Vector2(target.preferredWidth, target.preferredHeight),
                v => { target.preferredWidth = v.x; target.preferredHeight = v.y; }, endValue, duration, (s, e, k) => Lerp(s, e, k, snapping));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector2Tween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, (s, e, k) => Lerp(s, e, k, snapping));
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<float, float, FloatOptions> tween = new TweenerCore<float, float, FloatOptions>(() => target.value, v => target.value = v, endValue, duration,
                v => v, (s, e, k) => DOTween.Snap(DOTween.Lerp(s, e, k), snapping));
            tween.target = target;
            return tween;
        }

        private static Vector2 Lerp(Vector2 s, Vector2 e, float k, bool snapping)
        {
            return new Vector2(DOTween.Snap(DOTween.Lerp(s.x, e.x, k), snapping), DOTween.Snap(DOTween.Lerp(s.y, e.y, k), snapping));
        }

        private static TweenerCore<Vector2, Vector2, VectorOptions> Vector2Tween(Object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, System.Func<Vector2, Vector2, float, Vector2> evaluate)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> tween = new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, v => v, evaluate);
            tween.target = target;
            return tween;
        }

        /// <summary>
        /// DOColor and DOFade (through ColorTween and FadeTween) are typed as Tweener in this stub,
        /// while DOTween's UI module returns TweenerCore&lt;Color, Color, ColorOptions&gt; from
        /// them, so members of that type cannot be used on their results here.
        /// </summary>
        internal static Tweener ColorTween(Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            TweenerCore<Color, Color, NoOptions> tween = new TweenerCore<Color, Color, NoOptions>(getter, setter, endValue, duration, v => v, DOTween.Lerp);
            tween.target = target;
            return tween;
        }

        // Only the alpha moves; the other channels stay as they are at each step.
        internal static Tweener FadeTween(Object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, NoOptions> tween = new TweenerCore<Color, Color, NoOptions>(getter, setter, new Color(0, 0, 0, endValue), duration, v => v,
                (s, e, k) => { Color c = getter(); c.a = DOTween.Lerp(s.a, e.a, k); return c; });
            tween.target = target;
            return tween;
        }
    }
}
