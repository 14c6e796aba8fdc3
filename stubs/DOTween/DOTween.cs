// Stand-in for the DOTween tween library (namespace DG.Tweening), written from this project's
// callers, not from DOTween's source: tweens, sequences, eases, loops and the per-frame driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, OutQuad, InOutSine, Flash, OutBack, InBounce, OutCubic, InOutExpo }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    /// <summary>Something that runs over time: a single value tween or a sequence.</summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = float.NaN;
        internal float period = float.NaN;
        internal bool isRelative;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool active = true;
        internal bool started;
        internal bool completed;
        private double elapsed;
        private int lastLoop;

        /// <summary>Length of one loop, or of all loops (infinite for -1 loops).</summary>
        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops)
            {
                return duration;
            }
            return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);
        }

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Captures start values the first time the tween runs.</summary>
        internal abstract void Begin();

        /// <summary>Shows the state at a position inside one loop (0..duration).</summary>
        internal abstract void Apply(float position);

        internal void EnsureStarted()
        {
            if (started)
            {
                return;
            }
            started = true;
            Begin();
            onStart?.Invoke();
        }

        /// <summary>Moves to a time counted over all loops; true once the end is reached.</summary>
        internal bool Goto(double time)
        {
            EnsureStarted();
            int count = loops == 0 ? 1 : loops;
            bool done = duration <= 0 || (count > 0 && time >= (double)duration * count - 1e-5);
            int loop;
            float position;
            if (done)
            {
                loop = count > 0 ? count - 1 : lastLoop;
                position = duration;
            }
            else
            {
                loop = (int)Math.Floor(time / duration);
                position = (float)(time - (double)loop * duration);
            }
            if (loop != lastLoop)
            {
                // Passing a loop boundary shows the old loop's end (or start, going back) first.
                ApplyLoop(lastLoop, loop > lastLoop ? duration : 0);
                lastLoop = loop;
            }
            ApplyLoop(loop, position);
            return done;
        }

        private void ApplyLoop(int loop, float position)
        {
            bool backward = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(backward ? duration - position : position);
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (Goto(elapsed) && active)
            {
                Finish(true);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null)
            {
                return;
            }
            if (!complete || TargetDestroyed)
            {
                Finish(false);
                return;
            }
            if (loops < 0)
            {
                EnsureStarted();
                ApplyLoop(lastLoop, duration);
            }
            else
            {
                Goto(Duration());
            }
            Finish(true);
        }

        private void Finish(bool complete)
        {
            if (!active)
            {
                return;
            }
            active = false;
            DOTween.tweens.Remove(this);
            if (complete && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal float EasedRatio(float position)
        {
            float t = duration > 0 ? position / duration : 1;
            return EaseFunctions.Evaluate(ease, t, overshoot, period);
        }
    }

    /// <summary>A tween of one value from its start to its end.</summary>
    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> evaluate;
        internal bool isFrom;
        private bool captured;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override void Begin()
        {
            if (captured)
            {
                return;
            }
            captured = true;
            begin?.Invoke();
        }

        internal override void Apply(float position)
        {
            if (evaluate == null)
            {
                return;
            }
            float e = EasedRatio(position);
            evaluate(isFrom ? 1 - e : e);
        }

        internal void ApplyFrom()
        {
            if (started || evaluate == null)
            {
                return;
            }
            isFrom = true;
            Begin();
            evaluate(1);
        }
    }

    /// <summary>A timeline of tweens, each placed at a time; it alone drives them.</summary>
    public sealed class Sequence : Tween
    {
        private struct Item
        {
            public float start;
            public Tween tween;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAppendStart;
        private float lastPosition;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            return Add(duration, tween, true);
        }

        public Sequence Join(Tween tween)
        {
            return Add(lastAppendStart, tween, true);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            return Add(atPosition, tween, false);
        }

        private Sequence Add(float start, Tween tween, bool isAppend)
        {
            if (tween == null || tween.parent != null || tween == this)
            {
                return this;
            }
            DOTween.tweens.Remove(tween);
            tween.parent = this;
            items.Add(new Item { start = start, tween = tween });
            if (isAppend)
            {
                lastAppendStart = start;
            }
            duration = Math.Max(duration, start + tween.Duration());
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float position)
        {
            float pos = EasedRatio(position) * duration;
            bool forward = pos >= lastPosition;
            lastPosition = pos;
            for (int k = 0; k < items.Count; k++)
            {
                Item item = items[forward ? k : items.Count - 1 - k];
                Tween t = item.tween;
                if ((!t.started && pos < item.start) || (DOTween.safeMode && t.TargetDestroyed))
                {
                    continue;
                }
                double local = Math.Min(Math.Max(pos - item.start, 0), t.Duration());
                if (t.Goto(local) && !t.completed)
                {
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    /// <summary>Runs the tweens: the global list, creation, kills and the per-frame step.</summary>
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static bool safeMode = true;
        private static DOTweenDriver driver;

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
            safeMode = useSafeMode;
            EnsureDriver();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Value(null, getter, setter, endValue, duration, Lerp, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Value(null, getter, setter, endValue, duration, Lerp, (a, b) => a + b);
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        /// <summary>Kills the running tweens whose id (or target) is the given object.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return KillWhere(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId), complete);
        }

        internal static int KillTarget(object target, bool complete)
        {
            return KillWhere(t => ReferenceEquals(t.target, target), complete);
        }

        private static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && match(t))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            EnsureDriver();
            tweens.Add(tween);
            return tween;
        }

        /// <summary>A tween of any value the getter reads and the setter writes.</summary>
        internal static Tweener Value<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tweener = new Tweener(target, duration);
            T start = default(T);
            T end = default(T);
            tweener.begin = () =>
            {
                start = getter();
                end = tweener.isRelative ? add(start, endValue) : endValue;
            };
            tweener.evaluate = e => setter(lerp(start, end, e));
            return Register(tweener);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return t == 0 ? a : t == 1 ? b : a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return t == 0 ? a : t == 1 ? b : Vector3.LerpUnclamped(a, b, t);
        }

        private static void EnsureDriver()
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]").AddComponent<DOTweenDriver>();
            }
        }

        internal static void Step()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (safeMode && t.TargetDestroyed)
                {
                    t.DoKill(false);
                    continue;
                }
                t.Advance(t.isIndependentUpdate ? unscaled : scaled);
            }
        }

        internal static void Clear(DOTweenDriver from)
        {
            if (!ReferenceEquals(from, driver))
            {
                return;
            }
            foreach (Tween t in tweens)
            {
                t.active = false;
            }
            tweens.Clear();
        }
    }

    /// <summary>The hidden object that steps the tweens each frame.</summary>
    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step();
        }

        private void OnDestroy()
        {
            DOTween.Clear(this);
        }
    }

    internal static class EaseFunctions
    {
        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            if (t <= 0)
            {
                return 0;
            }
            t = Math.Min(t, 1);
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return (float)((1 - Math.Cos(Math.PI * t)) / 2);
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutExpo:
                    if (t >= 1)
                    {
                        return 1;
                    }
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, 10 - 20 * t)) / 2;
                case Ease.OutBack:
                {
                    float s = float.IsNaN(overshoot) ? 1.70158f : overshoot;
                    float u = t - 1;
                    return u * u * ((s + 1) * u + s) + 1;
                }
                case Ease.InBounce:
                    return 1 - OutBounce(1 - t);
                case Ease.Flash:
                {
                    // Swings between start and end n times, so an odd count ends on the end.
                    float n = float.IsNaN(overshoot) || overshoot == 0 ? 1 : overshoot;
                    if (t >= 1 && n == Math.Floor(n))
                    {
                        return n % 2 == 1 ? 1 : 0;
                    }
                    return (float)((1 - Math.Cos(Math.PI * n * t)) / 2);
                }
                default:
                    return t * (2 - t);
            }
        }

        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1 / d)
            {
                return k * t * t;
            }
            if (t < 2 / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }

    /// <summary>Settings and controls, chained on any tween; all are safe on a null tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return SetEase(t, ease, float.NaN, float.NaN);
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return SetEase(t, ease, overshoot, float.NaN);
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.overshoot = amplitude;
                t.period = period;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null)
            {
                t.id = id;
            }
            return t;
        }

        /// <summary>True: the tween runs on unscaled time (also while timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Jumps to the given value now and tweens back to the current one.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t?.ApplyFrom();
            return t;
        }

        /// <summary>Tweens play as soon as they are made, so this only returns the tween.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Stops the tween; with complete, first moves it to its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.DoKill(complete);
        }
    }
}
