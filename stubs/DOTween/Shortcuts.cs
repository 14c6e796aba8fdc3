// Stand-in for the DOTween tween library's shortcuts (DOMove, DORotate, DOFade, DOKill, ...) and
// DOVirtual, written from this project's callers, not from DOTween's source.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens of engine components; each has its component as target (see DOKill).</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
            => Vector(transform, () => transform.position, v => transform.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform transform, float endValue, float duration)
            => Axis(transform, () => transform.position, v => transform.position = v, 0, endValue, duration);

        public static Tweener DOMoveY(this Transform transform, float endValue, float duration)
            => Axis(transform, () => transform.position, v => transform.position = v, 1, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
            => Axis(transform, () => transform.localPosition, v => transform.localPosition = v, 1, endValue, duration);

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
            => Vector(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform transform, float endValue, float duration)
            => DOScale(transform, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform transform, float endValue, float duration)
            => Axis(transform, () => transform.localScale, v => transform.localScale = v, 1, endValue, duration);

        /// <summary>World rotation to Euler angles endValue (see Rotate for the modes).</summary>
        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(transform, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(transform, true, endValue, duration, mode);

        /// <summary>Local position to endValue, hopping jumpPower high and landing numJumps times.</summary>
        public static Tweener DOLocalJump(this Transform transform, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // DOTween's DOLocalJump returns a Sequence, but this stub builds one Tweener. Each hop
            // is a parabola on local y that is added to the eased straight path. With numJumps 2
            // at e 0.25, the hop fraction is 0.5 and the lift is the full jumpPower.
            var tweener = new Tweener(transform, duration);
            Vector3 start = Vector3.zero, end = Vector3.zero;
            tweener.begin = () =>
            {
                start = transform.localPosition;
                end = tweener.isRelative ? start + endValue : endValue;
            };
            tweener.evaluate = e =>
            {
                double hops = (double)e * Math.Max(numJumps, 0);
                float f = (float)(hops - Math.Floor(hops));
                transform.localPosition = DOTween.Lerp(start, end, e) + Vector3.up * (jumpPower * 4 * f * (1 - f));
            };
            return DOTween.Register(tweener);
        }

        public static Tweener DOOrthoSize(this Camera camera, float endValue, float duration)
            => Float(camera, () => camera.orthographicSize, v => camera.orthographicSize = v, endValue, duration);

        /// <summary>Tweens the volume.</summary>
        public static Tweener DOFade(this AudioSource source, float endValue, float duration)
            => Float(source, () => source.volume, v => source.volume = v, endValue, duration);

        /// <summary>Tweens the colour's alpha only.</summary>
        public static Tweener DOFade(this Graphic graphic, float endValue, float duration)
        {
            return Float(graphic, () => graphic.color.a, v =>
            {
                Color c = graphic.color;
                c.a = v;
                graphic.color = c;
            }, endValue, duration);
        }

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component component, bool complete = false)
            => DOTween.KillWhere(t => ReferenceEquals(t.target, component), complete);

        private static Tweener Float(Component target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => DOTween.Value(target, getter, setter, endValue, duration, DOTween.Lerp, (a, b) => a + b);

        private static Tweener Vector(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => DOTween.Value(target, getter, setter, endValue, duration, DOTween.Lerp, (a, b) => a + b);

        /// <summary>One axis (0 x, 1 y, 2 z) of a vector property; the other axes are left as they are.</summary>
        private static Tweener Axis(Component target, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float endValue, float duration)
        {
            return Float(target, () => axis == 0 ? get().x : axis == 1 ? get().y : get().z, value =>
            {
                Vector3 v = get();
                set(new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z));
            }, endValue, duration);
        }

        /// <summary>
        /// Fast: the shortest way to Euler(endValue). Relative: the Euler angles are lerped, so a
        /// relative 360 spins once. LocalAxisAdd: start * Euler(endValue * eased).
        /// </summary>
        private static Tweener Rotate(Transform transform, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            var tweener = new Tweener(transform, duration);
            Quaternion start = Quaternion.identity, end = Quaternion.identity;
            Vector3 startEuler = Vector3.zero, endEuler = Vector3.zero;
            tweener.begin = () =>
            {
                start = local ? transform.localRotation : transform.rotation;
                startEuler = start.eulerAngles;
                endEuler = tweener.isRelative ? startEuler + endValue : endValue;
                end = Quaternion.Euler(endValue);
            };
            tweener.evaluate = e =>
            {
                Quaternion rotation = start;
                if (e != 0 && mode == RotateMode.LocalAxisAdd)
                {
                    rotation = start * Quaternion.Euler(endValue * e);
                }
                else if (e != 0 && mode == RotateMode.Fast && !tweener.isRelative)
                {
                    rotation = e == 1 ? end : Quaternion.Slerp(start, end, e);
                }
                else if (e != 0)
                {
                    rotation = Quaternion.Euler(DOTween.Lerp(startEuler, endEuler, e));
                }
                if (local)
                {
                    transform.localRotation = rotation;
                }
                else
                {
                    transform.rotation = rotation;
                }
            };
            return DOTween.Register(tweener);
        }
    }

    /// <summary>
    /// DOTween's DelayedCall takes a third argument, ignoreTimeScale, which defaults to true, so
    /// the real call runs on unscaled time. This stub has no such argument and waits in scaled time
    /// unless SetUpdate(true) is added.
    /// </summary>
    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds of scaled time (add SetUpdate(true) for unscaled).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
            => DOTween.Register(new Tweener(null, delay)).OnComplete(callback);
    }
}
