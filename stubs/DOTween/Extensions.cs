// Stand-in for DOTween's extension methods: the shortcuts that start tweens on engine components
// (Transform, RectTransform, TMP_Text) and the settings and control calls on tweens.
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly System.Random shakeRandom = new System.Random();

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Run(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return t =>
                {
                    Vector2 position = target.anchoredPosition;
                    position.x = Snap(Lerp(start, endValue, t), snapping);
                    target.anchoredPosition = position;
                };
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Run(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return t =>
                {
                    Vector2 position = target.anchoredPosition;
                    position.y = Snap(Lerp(start, endValue, t), snapping);
                    target.anchoredPosition = position;
                };
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                Vector3 start = target.position;
                return t => target.position = Lerp(start, endValue, t);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Lerp(start, endValue, t);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Swings the scale by punch and back, vibrato times, the swings past the start scaled by
        /// elasticity and fading out; it ends at the start scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return Run(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t =>
                {
                    float swing = MathF.Sin(t * vibrato * MathF.PI);
                    if (swing < 0f)
                    {
                        swing *= elasticity;
                    }
                    target.localScale = t >= 1f ? start : start + punch * (swing * (1f - t));
                };
            });
        }

        /// <summary>
        /// Moves the position by a random offset of up to strength on x and y each frame (fading
        /// out if asked); it ends at the start position.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return Run(target, duration, () =>
            {
                Vector3 start = target.position;
                return t =>
                {
                    float amount = strength * (fadeOut ? 1f - t : 1f);
                    Vector3 offset = new Vector3(RandomUnit() * amount, RandomUnit() * amount, 0f);
                    target.position = t >= 1f ? start : start + offset;
                };
            });
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Run(target, duration, () =>
            {
                float start = target.alpha;
                return t => target.alpha = Lerp(start, endValue, t);
            });
        }

        /// <summary>
        /// Completes every running tween of the target at once (its end value is set); their
        /// OnComplete callbacks fire only when withCallbacks is true. Returns how many there were.
        /// </summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return TweenManager.Stop(target, true, withCallbacks);
        }

        /// <summary>
        /// Stops every running tween of the target where it is, or completes them first (with their
        /// callbacks) when complete is true. Returns how many there were.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Stop(target, complete, true);
        }

        private static Tweener Run(Component target, float duration, Func<Action<float>> begin)
        {
            return TweenManager.Add(new Tweener(target, duration, begin));
        }

        private static float Lerp(float from, float to, float t)
        {
            return t >= 1f ? to : from + (to - from) * t;
        }

        private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return t >= 1f ? to : from + (to - from) * t;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? MathF.Round(value) : value;
        }

        private static float RandomUnit()
        {
            return (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>
        /// Stores the ease; the tween still moves linearly.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween, completing it first (with its callback) when complete is true. A null or
        /// finished tween is ignored, as the library does.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.Finish(true);
            }
            else
            {
                TweenManager.Remove(t);
            }
        }
    }
}
