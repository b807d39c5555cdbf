// Stand-in for DOTween (DG.Tweening): DOTween.To (value tweens through a getter and setter, and
// the "virtual" form from a start value), DOTween.Sequence, DOVirtual.DelayedCall, the chained
// settings (SetEase is accepted, all eases are linear) and WaitForCompletion, which a Unity
// coroutine can yield.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Create(null, getter, setter, endValue, duration, Lerp.OfFloat);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Tweener.Create(null, getter, setter, endValue, duration, Lerp.OfVector2);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Tweener.Create(null, getter, setter, endValue, duration, Lerp.OfVector3);

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Tweener.Create(null, () => startValue, setter, endValue, duration, Lerp.OfFloat);

        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This stub takes no ignoreTimeScale argument and leaves Unscaled unset, whereas DOTween's
        /// DelayedCall ignores time scale by default.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            var tween = Tweener.Interval(delay);
            tween.OnCompleteCallback = callback;
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) => s.Insert(s.Children.Count, t);

        public static Sequence PrependInterval(this Sequence s, float interval) => s.Insert(0, Tweener.Interval(interval));

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.Delay = delay;
            return t;
        }

        /// <summary>
        /// Only Yoyo is told apart here. LoopType.Incremental, which in DOTween adds the change
        /// again on each loop, gets no handling of its own.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener
        {
            t.Loops = loops;
            t.Yoyo = loopType == LoopType.Yoyo;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.Unscaled = isIndependentUpdate;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnUpdateCallback = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new Completion(t);

        sealed class Completion : CustomYieldInstruction
        {
            readonly Tween _tween;

            public Completion(Tween tween) => _tween = tween;

            public override bool keepWaiting => !_tween.Done;
        }
    }

    static class Lerp
    {
        public static float OfFloat(float a, float b, float p) => a + (b - a) * p;

        public static Vector2 OfVector2(Vector2 a, Vector2 b, float p) => a + (b - a) * p;

        public static Vector3 OfVector3(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        public static Color OfColor(Color a, Color b, float p) =>
            new Color(OfFloat(a.r, b.r, p), OfFloat(a.g, b.g, p), OfFloat(a.b, b.b, p), OfFloat(a.a, b.a, p));

        public static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(System.MathF.Round(v.x), System.MathF.Round(v.y), System.MathF.Round(v.z)) : v;
    }
}
