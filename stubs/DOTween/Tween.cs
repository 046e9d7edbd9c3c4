// Stand-in for the DOTween tweening library: the tween types (Tween, Tweener, Sequence), Ease,
// TweenCallback and the manager that runs every tween over the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Easing of a tween. It is stored only: every tween here moves linearly.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutSine,
        InOutExpo,
        InBounce,
        OutExpo
    }

    /// <summary>
    /// A value animated on a target: it waits its delay, reads its start value, moves toward the end
    /// value over its duration, ends exactly there and then calls OnComplete.
    /// </summary>
    public class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal float delay;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool active;

        // Called when the tween starts: reads the start value and returns the setter for a progress
        // from 0 to 1 (1 sets the end value exactly).
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (apply == null)
            {
                apply = begin();
            }
            float progress = duration > 0f ? (elapsed - delay) / duration : 1f;
            if (progress < 1f)
            {
                apply(progress);
                return;
            }
            Finish(true);
        }

        /// <summary>
        /// Sets the end value at once, removes the tween, then calls OnComplete if asked.
        /// </summary>
        internal void Finish(bool withCallbacks)
        {
            if (apply == null)
            {
                apply = begin();
            }
            apply(1f);
            TweenManager.Remove(this);
            if (withCallbacks && onComplete != null)
            {
                // Like the library, an error in a callback is logged and the tweens go on.
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    PlayerLoop.LogException(e);
                }
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
            : base(target, duration, begin)
        {
        }
    }

    /// <summary>
    /// A group of tweens. No code here builds one; it exists as a type that can be killed.
    /// </summary>
    public class Sequence : Tween
    {
        private Sequence()
            : base(null, 0f, null)
        {
        }
    }

    /// <summary>
    /// Runs every tween: each frame, after the scripts' updates, every running tween advances by
    /// Time.deltaTime in the order the tweens were created. A tween whose target was destroyed is
    /// dropped without its callback.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.Frame += Update;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tween.active = true;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            tweens.Remove(tween);
        }

        /// <summary>
        /// Drops every tween without calling anything (the host's reset).
        /// </summary>
        internal static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
        }

        /// <summary>
        /// Completes (or kills) every running tween of a target; returns how many there were.
        /// </summary>
        internal static int Stop(UnityEngine.Object target, bool complete, bool withCallbacks)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                // A callback fired just before may already have completed or killed this one.
                if (!tween.active || !ReferenceEquals(tween.target, target))
                {
                    continue;
                }
                count++;
                if (complete)
                {
                    tween.Finish(withCallbacks);
                }
                else
                {
                    Remove(tween);
                }
            }
            return count;
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    Remove(tween);
                    continue;
                }
                tween.Advance(deltaTime);
            }
        }
    }
}
