// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and the enums and delegates the game
// names. A tween waits out its delay, then captures its start value and runs; OnUpdate fires each
// step after the delay, OnComplete once at the end (never for infinite loops). All eases
// interpolate linearly. A tween whose target object was destroyed just stops. Tweens advance in
// the Update of a hidden DontDestroyOnLoad runner (see DOTweenRunner.cs).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { InBack, InCirc, InCubic, InExpo, InOutBack, InOutElastic, InOutQuad, InOutQuart, InQuad, InQuint, OutBack, OutQuad, OutQuart, OutQuint }

    public enum LoopType { Yoyo }

    public enum RotateMode { FastBeyond360 }

    public enum ScrambleMode { Numerals }

    public abstract class Tween
    {
        internal float Delay;
        internal bool Unscaled;
        internal bool InSequence;
        internal bool Done;
        internal TweenCallback OnUpdateCallback;
        internal TweenCallback OnCompleteCallback;

        internal Tween() => DOTweenRunner.Add(this);

        internal virtual bool Dead => false;

        // Runs dt seconds past the delay; returns the time left over once complete, or -1 while running.
        internal abstract float Run(float dt);

        // Advances dt seconds; returns the time left over once complete.
        internal float Advance(float dt)
        {
            if (Dead)
            {
                Done = true;
                return 0f;
            }
            if (Delay > 0f)
            {
                Delay -= dt;
                if (Delay > 0f) return 0f;
                dt = -Delay;
                Delay = 0f;
            }
            float left = Run(dt);
            OnUpdateCallback?.Invoke();
            if (left < 0f) return 0f;
            Done = true;
            OnCompleteCallback?.Invoke();
            return left;
        }
    }

    public class Tweener : Tween
    {
        internal UnityEngine.Object Target;
        internal float Duration;
        internal int Loops = 1;
        internal bool Yoyo;
        internal Action Startup = () => { };
        internal Action<float> Apply = _ => { };
        internal Action MakeFrom;
        float _position;
        bool _started;

        internal override bool Dead => Target is not null && Target == null;

        internal override float Run(float dt)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            _position += dt;
            if (Loops >= 0 && _position >= Duration * Loops)
            {
                Apply(Yoyo && Loops % 2 == 0 ? 0f : 1f);
                return _position - Duration * Loops;
            }
            int cycle = (int)(_position / Duration);
            float p = _position / Duration - cycle;
            Apply(Yoyo && cycle % 2 == 1 ? 1f - p : p);
            return -1f;
        }

        internal static Tweener Create<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            bool from = false;
            var tween = new Tweener { Target = target, Duration = duration };
            tween.Startup = () =>
            {
                if (!from) start = getter();
            };
            tween.Apply = p => setter(lerp(start, endValue, p));
            tween.MakeFrom = () =>
            {
                from = true;
                start = endValue;
                endValue = getter();
                setter(start);
            };
            return tween;
        }

        internal static Tweener Interval(float delay) => new Tweener { Delay = delay };
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> Children = new List<Tween>();
        int _index;

        internal override float Run(float dt)
        {
            for (; _index < Children.Count; _index++)
            {
                dt = Children[_index].Advance(dt);
                if (!Children[_index].Done) return -1f;
            }
            return dt;
        }

        internal Sequence Insert(int index, Tween tween)
        {
            tween.InSequence = true;
            Children.Insert(index, tween);
            return this;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
