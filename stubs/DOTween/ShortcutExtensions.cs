// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game calls on Transform,
// RectTransform, UI Graphic (Text, Image), SpriteRenderer and CanvasGroup. Snapping rounds the
// values to whole numbers. Punch and shake are a decaying oscillation around the start value that
// ends where it began; DOText types the new text in from its first character.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.position, x => target.position = Lerp.Snap(x, snapping), endValue,
                duration, Lerp.OfVector3);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.localPosition, x => target.localPosition = Lerp.Snap(x, snapping),
                endValue, duration, Lerp.OfVector3);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Tweener.Create(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, Lerp.OfFloat);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweener.Create(target, () => target.localScale, x => target.localScale = x, endValue, duration, Lerp.OfVector3);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// mode is ignored and the Euler angles are lerped directly, so 350 to 10 degrees turns the
        /// long way through 180. DOTween's default Fast mode takes the 20-degree path instead.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Tweener.Create(target, () => target.rotation.eulerAngles, x => target.rotation = Quaternion.Euler(x),
                endValue, duration, Lerp.OfVector3);

        /// <summary>
        /// elasticity is ignored here, while in DOTween it sets how far the punch swings back past
        /// the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Tweener.Create(target, () => target.localScale, x => target.localScale = x, punch, duration, Oscillate(vibrato));

        /// <summary>
        /// randomness is ignored and the path is a fixed sine pattern in x and y, whereas DOTween
        /// shakes in random directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping) =>
            Tweener.Create(target, () => target.position, x => target.position = Lerp.Snap(x, snapping),
                new Vector3(strength, strength, 0f), duration, Oscillate(vibrato));

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping) =>
            Tweener.Create(target, () => target.anchoredPosition, x => target.anchoredPosition = Lerp.Snap(x, snapping),
                endValue, duration, Lerp.OfVector2);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Tweener.Create(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, Lerp.OfFloat);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Tweener.Create(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = Lerp.Snap(new Vector2(target.anchoredPosition.x, y), snapping), endValue,
                duration, Lerp.OfFloat);

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato,
            float elasticity, bool snapping) =>
            Tweener.Create(target, () => (Vector3)target.anchoredPosition,
                x => target.anchoredPosition = Lerp.Snap(x, snapping), (Vector3)punch, duration, Oscillate(vibrato));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Tweener.Create(target, () => target.color, x => target.color = x, endValue, duration, Lerp.OfColor);

        /// <summary>
        /// richTextEnabled and scrambleMode are ignored, so no scramble characters appear, unlike
        /// DOTween.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled,
            ScrambleMode scrambleMode) =>
            Tweener.Create(target, () => target.text, x => target.text = x, endValue, duration,
                (start, end, p) => p >= 1f ? end : end.Substring(0, (int)(end.Length * p)));

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tweener.Create(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp.OfFloat);

        static Tweener Fade(UnityEngine.Object target, Func<Color> getColor, Action<Color> setColor, float endValue,
            float duration) =>
            Tweener.Create(target, () => getColor().a, a =>
            {
                var c = getColor();
                c.a = a;
                setColor(c);
            }, endValue, duration, Lerp.OfFloat);

        static Func<Vector3, Vector3, float, Vector3> Oscillate(int vibrato) => (start, amplitude, p) =>
        {
            double a = p * vibrato * Math.PI;
            float decay = 1f - p;
            return start + new Vector3(amplitude.x * (float)Math.Sin(a), amplitude.y * (float)Math.Sin(2 * a),
                amplitude.z * (float)Math.Sin(a)) * decay;
        };
    }
}
