// Stand-in for DOTween (DG.Tweening), not the library itself: tweens take their start value on their
// first frame and move linearly to the end over their duration (every ease is linear), with From,
// loops, sequences, kills and callbacks. PlayerLoop.Step advances them.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InCubic, InOutCirc, OutBounce, InElastic }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onStart;
        internal object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isFrom;
        private bool started;
        private Action<float> apply;

        /// <summary>Takes the start value and gives the setter for a progress from 0 to 1; told whether From was asked.</summary>
        internal Func<bool, Action<float>> begin;

        protected void Begin()
        {
            if (started) return;
            started = true;
            apply = begin?.Invoke(isFrom);
            onStart?.Invoke();
        }

        /// <summary>Moves on by deltaTime; true once it has reached its end.</summary>
        internal virtual bool Advance(float deltaTime)
        {
            Begin();
            elapsed += deltaTime;
            var cycle = (int)(elapsed / duration);
            if (loops != -1 && cycle >= loops)
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                return true;
            }
            var progress = elapsed / duration - cycle;
            apply(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - progress : progress);
            return false;
        }

        internal void Finish()
        {
            Begin();
            apply(1);
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>Runs its appended tweens one after the other, each joined one beside the one appended before it.</summary>
    public class Sequence : Tween
    {
        private readonly List<List<Tween>> groups = new List<List<Tween>>();

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            groups.Add(new List<Tween> { tween });
            return this;
        }

        public Sequence Join(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            groups.Last().Add(tween);
            return this;
        }

        internal override bool Advance(float deltaTime)
        {
            Begin();
            if (groups.Count == 0) return true;
            foreach (var tween in groups[0].ToList())
                if (tween.Advance(deltaTime))
                {
                    groups[0].Remove(tween);
                    tween.onComplete?.Invoke();
                }
            if (groups[0].Count == 0) groups.RemoveAt(0);
            return groups.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Stops the tweens of the target; with complete, each first jumps to its end and completes.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var killed = tweens.Where(t => t.target == targetOrId).ToList();
            foreach (var tween in killed)
            {
                tweens.Remove(tween);
                if (complete) tween.Finish();
            }
            return killed.Count;
        }

        public static void KillAll() => tweens.Clear();

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
                if (tweens.Contains(tween) && tween.Advance(deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
        }
    }

    public static class ShortcutExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween => tween;

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStart = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T From<T>(this T tween) where T : Tweener
        {
            tween.isFrom = true;
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration, Lerp);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);

        /// <summary>Shakes the scale towards start + punch, dying out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10) =>
            DOTween.Add(new Tweener
            {
                target = target, duration = duration, begin = from =>
                {
                    var start = target.localScale;
                    return p => target.localScale = start + punch * (float)(Math.Sin(p * vibrato * Math.PI) * (1 - p));
                }
            });

        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, endValue, duration, Lerp);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, WithAlpha(target.color, endValue), duration, Lerp);

        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, endValue, duration, Lerp);

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) =>
            To(target, () => target.color, c => target.color = c, WithAlpha(target.color, endValue), duration, Lerp);

        private static Color WithAlpha(Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);

        private static Tweener To<T>(object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp) =>
            DOTween.Add(new Tweener
            {
                target = target, duration = duration, begin = from =>
                {
                    var start = get();
                    return p => set(from ? lerp(endValue, start, p) : lerp(start, endValue, p));
                }
            });

        private static float Lerp(float a, float b, float p) => a + (b - a) * p;

        private static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));

        private static Color Lerp(Color a, Color b, float p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
    }
}
