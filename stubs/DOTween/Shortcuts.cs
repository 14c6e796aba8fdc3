// Stand-in for the DOTween tween library's shortcuts (DOMove, DORotate, DOFade, DOKill, ...) and
// DOVirtual, written from this project's callers, not from DOTween's source.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tweens on engine components; each has the component as its target.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            return DOTween.Value(transform, () => transform.position, v => transform.position = v, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        public static Tweener DOMoveX(this Transform transform, float endValue, float duration)
        {
            return Axis(transform, () => transform.position, v => transform.position = v, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform transform, float endValue, float duration)
        {
            return Axis(transform, () => transform.position, v => transform.position = v, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            return Axis(transform, () => transform.localPosition, v => transform.localPosition = v, 1, endValue, duration);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return DOTween.Value(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration)
        {
            return DOScale(transform, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform transform, float endValue, float duration)
        {
            return Axis(transform, () => transform.localScale, v => transform.localScale = v, 1, endValue, duration);
        }

        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(transform, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(transform, true, endValue, duration, mode);
        }

        /// <summary>Moves the local position to endValue while hopping jumpPower high numJumps times.</summary>
        public static Tweener DOLocalJump(this Transform transform, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var tweener = new Tweener(transform, duration);
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;
            tweener.begin = () =>
            {
                start = transform.localPosition;
                end = tweener.isRelative ? start + endValue : endValue;
            };
            tweener.evaluate = e =>
            {
                double hops = (double)e * numJumps;
                float f = numJumps > 0 ? (float)(hops - System.Math.Floor(hops)) : 0;
                transform.localPosition = DOTween.Lerp(start, end, e) + Vector3.up * (jumpPower * 4 * f * (1 - f));
            };
            return DOTween.Register(tweener);
        }

        public static Tweener DOOrthoSize(this Camera camera, float endValue, float duration)
        {
            return DOTween.Value(camera, () => camera.orthographicSize, v => camera.orthographicSize = v, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        public static Tweener DOFade(this AudioSource source, float endValue, float duration)
        {
            return DOTween.Value(source, () => source.volume, v => source.volume = v, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        /// <summary>Tweens the colour's alpha only.</summary>
        public static Tweener DOFade(this Graphic graphic, float endValue, float duration)
        {
            DOSetter<float> setter = v =>
            {
                Color c = graphic.color;
                c.a = v;
                graphic.color = c;
            };
            return DOTween.Value(graphic, () => graphic.color.a, setter, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component component, bool complete = false)
        {
            return DOTween.KillTarget(component, complete);
        }

        /// <summary>Tweens one axis (0 x, 1 y, 2 z) of a vector property, leaving the others as they are.</summary>
        private static Tweener Axis(Component target, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float endValue, float duration)
        {
            DOGetter<float> getter = () =>
            {
                Vector3 v = get();
                return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
            };
            DOSetter<float> setter = value =>
            {
                Vector3 v = get();
                if (axis == 0)
                {
                    v.x = value;
                }
                else if (axis == 1)
                {
                    v.y = value;
                }
                else
                {
                    v.z = value;
                }
                set(v);
            };
            return DOTween.Value(target, getter, setter, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        /// <summary>
        /// Fast: shortest way to Euler(endValue). FastBeyond360 or relative: the Euler angles are
        /// lerped, so a relative 360 spins once. LocalAxisAdd: start * Euler(endValue * eased).
        /// </summary>
        private static Tweener Rotate(Transform transform, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            var tweener = new Tweener(transform, duration);
            Quaternion startRotation = Quaternion.identity;
            Quaternion endRotation = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Vector3 endEuler = Vector3.zero;
            tweener.begin = () =>
            {
                startRotation = local ? transform.localRotation : transform.rotation;
                startEuler = startRotation.eulerAngles;
                endEuler = tweener.isRelative ? startEuler + endValue : endValue;
                endRotation = Quaternion.Euler(endValue);
            };
            tweener.evaluate = e =>
            {
                Quaternion rotation;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    rotation = e == 0 ? startRotation : startRotation * Quaternion.Euler(endValue * e);
                }
                else if (mode == RotateMode.Fast && !tweener.isRelative)
                {
                    rotation = e == 0 ? startRotation : e == 1 ? endRotation : Quaternion.Slerp(startRotation, endRotation, e);
                }
                else
                {
                    rotation = e == 0 ? startRotation : Quaternion.Euler(DOTween.Lerp(startEuler, endEuler, e));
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

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds of scaled time (SetUpdate(true) for unscaled).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return DOTween.Register(new Tweener(null, delay)).OnComplete(callback);
        }
    }
}
