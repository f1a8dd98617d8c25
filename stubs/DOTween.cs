// DOTween replacement (written from the game's calls, not DOTween's code): tweens that move values over time,
// run by the host's player loop after the scripts' Update, with ids, delays, loops, eases and callbacks. A tween
// ends exactly on its end value; one of 0 seconds ends on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, InSine, OutSine, OutQuad, OutCirc, InBack, OutBack, InOutBack }

    public enum LoopType { Restart }

    public class Tween
    {
        internal object id;
        internal int loops = 1;
        internal bool paused;
        internal TweenCallback onComplete;
        TweenCallback onStart;
        Ease ease = Ease.OutQuad;
        float delay, elapsed;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>begin reads the start value when the tween starts and gives the setter for eased progress.</summary>
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>-1 loops forever; each loop restarts from the start value.</summary>
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }

        /// <summary>Ids are compared by value, so strings and ints both work.</summary>
        public Tween SetId(object id) { this.id = id; return this; }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }

        public Tween OnStart(TweenCallback action) { onStart = action; return this; }

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Advances the tween; true once its last loop has ended.</summary>
        internal bool Step(float deltaTime)
        {
            if (paused || (elapsed += deltaTime) < delay)
                return false;
            var progress = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            Apply(progress);
            if (progress < 1 || loops < 0 || --loops > 0)
            {
                if (progress >= 1)
                    elapsed = delay;
                return false;
            }
            return true;
        }

        internal void Apply(float progress)
        {
            if (apply == null)
            {
                apply = begin();
                onStart?.Invoke();
            }
            apply(Eased(progress));
        }

        float Eased(float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            if (t >= 1)
                return 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1)
                        return t * t * ((s2 + 1) * t - s2) / 2;
                    t -= 2;
                    return (t * t * ((s2 + 1) * t + s2) + 2) / 2;
                default: return t * (2 - t);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(float duration, Func<Action<float>> begin)
        {
            var tween = new Tween(duration, begin);
            tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float from, float to, float t) => t == 1 ? to : from + (to - from) * t;

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t) => t == 1 ? to : from + (to - from) * t;

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(duration, () =>
            {
                var start = getter();
                return t => setter(Lerp(start, endValue, t));
            });

        /// <summary>Removes the tweens with that id; their callbacks don't run.</summary>
        public static void Kill(object id) => tweens.RemoveAll(tween => id.Equals(tween.id));

        public static void Play(object id) => tweens.ForEach(tween => tween.paused &= !id.Equals(tween.id));

        public static void Pause(object id) => tweens.ForEach(tween => tween.paused |= id.Equals(tween.id));

        /// <summary>Sends the tweens with that id to their end value now and runs their callbacks; endless loops
        /// never complete.</summary>
        public static void Complete(object id)
        {
            foreach (var tween in tweens.FindAll(tween => id.Equals(tween.id) && tween.loops > 0))
                if (tweens.Remove(tween))
                {
                    tween.Apply(1);
                    tween.onComplete?.Invoke();
                }
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
                if (tweens.Contains(tween) && tween.Step(deltaTime) && tweens.Remove(tween))
                    tween.onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Move(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            DOTween.Add(duration, () =>
            {
                var start = getter();
                return t => setter(DOTween.Lerp(start, endValue, t));
            });

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            Move(() => target.position, position => target.position = position, endValue, duration);

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) =>
            Move(() => target.rotation.eulerAngles, angles => target.rotation = Quaternion.Euler(angles), endValue, duration);

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale.x, scale => target.localScale = new Vector3(scale, scale, scale), endValue, duration);

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localPosition.y, y => target.localPosition.y = y, endValue, duration);

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition.x = x, endValue, duration);

        public static Tween DOFade(this Material target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, alpha => target.color.a = alpha, endValue, duration);

        public static Tween DOFade(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, alpha => target.color.a = alpha, endValue, duration);

        /// <summary>Shakes around the start position, vibrato times a second, each shake toward a random point
        /// within strength; randomness and snapping are not modelled.</summary>
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) =>
            DOTween.Add(duration, () =>
            {
                var start = target.position;
                var shakes = new Vector3[Math.Max(1, (int)(duration * vibrato))];
                for (var i = 0; i < shakes.Length; i++)
                    shakes[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength;
                return t => target.position = start + shakes[Math.Min(shakes.Length - 1, (int)(t * shakes.Length))]
                    * (MathF.Sin(MathF.PI * t * shakes.Length) * (fadeOut ? 1 - t : 1));
            });
    }
}
