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
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum LogBehaviour { ErrorsOnly }

    /// <summary>Something that plays over time; made playing, stepped by DOTween every frame.</summary>
    public abstract class Tween
    {
        internal object id, target;
        internal float duration, overshoot = float.NaN;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, isIndependentUpdate, started, completed, active = true;
        internal TweenCallback onStart, onComplete;
        internal Sequence parent;
        private double elapsed;
        private int lastLoop;

        /// <summary>One loop, or all loops (infinite for -1 loops).</summary>
        public float Duration(bool includeLoops = true)
            => !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Captures the start values.</summary>
        internal abstract void Begin();

        /// <summary>Shows the state at a position inside one loop (0..duration).</summary>
        internal abstract void Apply(float position);

        internal float EasedRatio(float position) => EaseFunctions.Evaluate(ease, duration > 0 ? position / duration : 1, overshoot);

        internal void EnsureStarted()
        {
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
            }
        }

        /// <summary>Moves to a time counted over all loops; true once the end is reached.</summary>
        internal bool Goto(double time)
        {
            EnsureStarted();
            int count = loops == 0 ? 1 : loops;
            bool done = duration <= 0 || (count > 0 && time >= (double)duration * count - 1e-5);
            int loop = done ? (count > 0 ? count - 1 : lastLoop) : (int)Math.Floor(time / duration);
            float position = done ? duration : (float)(time - (double)loop * duration);
            if (loop != lastLoop)
            {
                // Crossing a loop boundary shows the old loop's end (or its start, going back) first.
                ApplyLoop(lastLoop, loop > lastLoop ? duration : 0);
                lastLoop = loop;
            }
            ApplyLoop(loop, position);
            return done;
        }

        private void ApplyLoop(int loop, float position)
        {
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position);
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (Goto(elapsed) && active)
            {
                Finish(true);
            }
        }

        /// <summary>Tweens inside a sequence are left to the sequence.</summary>
        internal void DoKill(bool complete)
        {
            if (!active || parent != null)
            {
                return;
            }
            if (complete && !TargetDestroyed)
            {
                if (loops < 0)
                {
                    EnsureStarted();
                    ApplyLoop(lastLoop, duration);
                }
                else
                {
                    Goto(Duration());
                }
            }
            Finish(complete);
        }

        private void Finish(bool complete)
        {
            active = false;
            DOTween.tweens.Remove(this);
            if (complete && !completed && !TargetDestroyed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }
    }

    /// <summary>A tween of one value; evaluate shows it at an eased ratio (0 start, 1 end).</summary>
    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> evaluate;
        internal bool isFrom;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override void Begin()
        {
            begin?.Invoke();
            begin = null;
        }

        internal override void Apply(float position)
        {
            if (evaluate != null)
            {
                float e = EasedRatio(position);
                evaluate(isFrom ? 1 - e : e);
            }
        }

        /// <summary>From: start at the given value now and tween back to the current one.</summary>
        internal void ApplyFrom()
        {
            if (!started && evaluate != null)
            {
                isFrom = true;
                Begin();
                evaluate(1);
            }
        }
    }

    /// <summary>A timeline of tweens, each at a start time; it alone drives them.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        private float lastJoinStart, lastPosition;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween) => Add(duration, tween, true);

        /// <summary>Starts with the tween appended or joined last.</summary>
        public Sequence Join(Tween tween) => Add(lastJoinStart, tween, true);

        public Sequence Insert(float atPosition, Tween tween) => Add(atPosition, tween, false);

        private Sequence Add(float start, Tween tween, bool join)
        {
            if (tween == null || tween.parent != null || tween == this)
            {
                return this;
            }
            DOTween.tweens.Remove(tween);
            tween.parent = this;
            items.Add(new KeyValuePair<float, Tween>(start, tween));
            lastJoinStart = join ? start : lastJoinStart;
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
                // Going back, later tweens are rewound first, so earlier ones set shared values last.
                KeyValuePair<float, Tween> item = items[forward ? k : items.Count - 1 - k];
                Tween t = item.Value;
                if ((!t.started && pos < item.Key) || (DOTween.safeMode && t.TargetDestroyed))
                {
                    continue;
                }
                if (t.Goto(Math.Min(Math.Max(pos - item.Key, 0), t.Duration())) && !t.completed)
                {
                    t.completed = true;
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    /// <summary>The running tweens: creation, kills and the per-frame step.</summary>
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

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Value(null, getter, setter, endValue, duration, Lerp, (a, b) => a + b);

        public static Sequence Sequence() => Register(new Sequence());

        /// <summary>Kills the running tweens with this id (or target); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
            => targetOrId == null ? 0 : KillWhere(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId), complete);

        internal static int KillWhere(Predicate<Tween> match, bool complete)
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

        /// <summary>A tween of any value a getter reads and a setter writes; relative adds to the start.</summary>
        internal static Tweener Value<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tweener = new Tweener(target, duration);
            T start = default(T), end = default(T);
            tweener.begin = () =>
            {
                start = getter();
                end = tweener.isRelative ? add(start, endValue) : endValue;
            };
            tweener.evaluate = e => setter(lerp(start, end, e));
            return Register(tweener);
        }

        // Exact at both ends, so a finished tween sits exactly on its end value.
        internal static float Lerp(float a, float b, float t) => t == 0 ? a : t == 1 ? b : a + (b - a) * t;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => t == 0 ? a : t == 1 ? b : Vector3.LerpUnclamped(a, b, t);

        private static void EnsureDriver()
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]").AddComponent<DOTweenDriver>();
            }
        }

        internal static void Step()
        {
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            // A copy: callbacks may make or kill tweens meanwhile.
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && safeMode && t.TargetDestroyed)
                {
                    t.DoKill(false);
                }
                else if (t.active)
                {
                    t.Advance(t.isIndependentUpdate ? unscaled : scaled);
                }
            }
        }

        internal static void Clear(DOTweenDriver from)
        {
            if (ReferenceEquals(from, driver))
            {
                tweens.ForEach(t => t.active = false);
                tweens.Clear();
            }
        }
    }

    /// <summary>The hidden object whose Update steps the tweens; destroying it clears them.</summary>
    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update() => DOTween.Step();

        private void OnDestroy() => DOTween.Clear(this);
    }

    internal static class EaseFunctions
    {
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            if (t <= 0)
            {
                return 0;
            }
            t = Math.Min(t, 1);
            float u = 1 - t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return (float)((1 - Math.Cos(Math.PI * t)) / 2);
                case Ease.OutCubic:
                    return 1 - u * u * u;
                case Ease.InOutExpo:
                    return t == 1 ? 1 : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, 10 - 20 * t) / 2;
                case Ease.OutBack:
                    float s = float.IsNaN(overshoot) ? 1.70158f : overshoot;
                    return 1 + u * u * (s - (s + 1) * u);
                case Ease.InBounce:
                    return 1 - OutBounce(u);
                case Ease.Flash:
                    // Swings between start and end n times (the overshoot), so an odd n ends on the end.
                    float n = float.IsNaN(overshoot) || overshoot == 0 ? 1 : overshoot;
                    if (t == 1 && n == Math.Floor(n))
                    {
                        return n % 2 == 1 ? 1 : 0;
                    }
                    return (float)((1 - Math.Cos(Math.PI * n * t)) / 2);
                default:
                    return 1 - u * u;
            }
        }

        private static float OutBounce(float t)
        {
            const float d = 2.75f;
            float b = t < 1 / d ? 0 : t < 2 / d ? 1.5f : t < 2.5f / d ? 2.25f : 2.625f;
            float c = t < 1 / d ? 0 : t < 2 / d ? 0.75f : t < 2.5f / d ? 0.9375f : 0.984375f;
            t -= b / d;
            return 7.5625f * t * t + c;
        }
    }

    /// <summary>Settings and controls chained on any tween; each is safe on a null tween.</summary>
    public static class TweenSettingsExtensions
    {
        private static T Set<T>(T t, Action<T> change) where T : Tween
        {
            if (t != null)
            {
                change(t);
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween => Set(t, x => x.isRelative = isRelative);

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween => Set(t, x =>
        {
            x.loops = loops;
            x.loopType = loopType;
        });

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => SetEase(t, ease, float.NaN);

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => Set(t, x =>
        {
            x.ease = ease;
            x.overshoot = overshoot;
        });

        /// <summary>No ease here uses the period.</summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => SetEase(t, ease, amplitude);

        public static T SetId<T>(this T t, object id) where T : Tween => Set(t, x => x.id = id);

        /// <summary>True: runs on unscaled time, so also while timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => Set(t, x => x.isIndependentUpdate = isIndependentUpdate);

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onStart = action);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        public static T From<T>(this T t) where T : Tweener => Set(t, x => x.ApplyFrom());

        /// <summary>Tweens play as soon as they are made; this only returns the tween.</summary>
        public static T Play<T>(this T t) where T : Tween => t;

        /// <summary>Stops the tween; complete first moves it to its end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
    }
}
