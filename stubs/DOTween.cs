// Stand-in for DOTween (DG.Tweening), which no registry serves: DOColor moves a SpriteRenderer's colour
// frame by frame on the real clock and then runs OnComplete; DOKill stops that renderer's tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// One colour move of a renderer.
    /// </summary>
    public class Tween
    {
        internal SpriteRenderer target;
        internal Color from;
        internal Color to;
        internal double start;
        internal float duration;
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    /// <summary>
    /// DOColor and DOKill for sprite renderers; Step moves the tweens once a frame.
    /// </summary>
    public static class ShortcutExtensions
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Tween tween = new Tween { target = target, from = target.color, to = endValue, start = Engine.Now, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        public static void DOKill(this SpriteRenderer target) => tweens.RemoveAll(x => x.target == target);

        internal static void Step()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                float part = (float)Math.Min(1, (Engine.Now - tween.start) / tween.duration);
                tween.target.color = Color.Lerp(tween.from, tween.to, part);
                if (part < 1)
                {
                    continue;
                }

                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
