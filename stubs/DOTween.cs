// Stand-in for DOTween (DG.Tweening): a small working replacement with only the sequences and
// shortcuts that the game calls. Tweens play at once and move on with the engine stand-in's
// scaled frame time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed = -1;
        /// <summary>
        /// An ease that is never set stays Linear here, while DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal bool relative, nested;

        // Moves to a time from the tween's own start; false once its object has been destroyed.
        internal abstract bool Goto(float time);
        internal virtual IEnumerable<Tween> Parts() { yield return this; }

        // Starts at zero in its first frame; true once it has ended or stopped.
        internal bool Advance(float dt)
        {
            elapsed = elapsed < 0 ? 0 : elapsed + dt;
            return !Goto(Math.Min(elapsed, duration)) || elapsed >= duration;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Object target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 end;
        Vector3 from, to;
        bool begun;

        internal Tweener(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            (this.target, this.get, this.set, this.end, this.duration) = (target, get, set, end, duration);
            DOTween.Play(this);
        }

        internal override bool Goto(float time)
        {
            if (target == null) return false;
            if (!begun)
            {
                begun = true;
                from = get();
                to = relative ? from + end : end;
            }
            float t = duration <= 0 ? 1 : Math.Min(time / duration, 1);
            t = ease == Ease.InSine ? 1 - MathF.Cos(t * MathF.PI / 2) : ease == Ease.OutSine ? MathF.Sin(t * MathF.PI / 2) : t;
            set(t >= 1 ? to : from + (to - from) * t);
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> steps = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> done = new HashSet<int>();
        float lastStart;

        public Sequence Append(Tween tween) => Insert(lastStart = duration, tween);
        public Sequence Join(Tween tween) => Insert(lastStart, tween);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            steps.Add((duration, null, callback));
            return this;
        }

        Sequence Insert(float at, Tween tween)
        {
            tween.nested = true;
            steps.Add((at, tween, null));
            duration = Math.Max(duration, at + tween.duration);
            return this;
        }

        internal override IEnumerable<Tween> Parts() => steps.Where(s => s.tween != null).Select(s => s.tween);

        // Steps run in the order they were added, each from its own start time.
        internal override bool Goto(float time)
        {
            for (int i = 0; i < steps.Count; i++)
            {
                var (at, tween, callback) = steps[i];
                if (time < at || done.Contains(i)) continue;
                bool ends = tween == null || time >= at + tween.duration;
                if (ends) done.Add(i);
                if (tween == null) Engine.Guard(() => callback());
                else if (!tween.Goto(ends ? tween.duration : time - at)) return false;
            }
            return true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Step(float dt)
        {
            foreach (var tween in playing.ToArray())
                if (tween.nested || tween.Advance(dt)) playing.Remove(tween);
        }

        internal static void Clear() => playing.Clear();
    }

    public static class TweenSettingsExtensions
    {
        // On a sequence, this sets every tween in it.
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            // DOTween itself eases a sequence's whole timeline instead of each tween within it.
            foreach (var part in tween.Parts()) part.ease = ease;
            return tween;
        }

        // As in DOTween, this has no effect on a sequence.
        public static T SetRelative<T>(this T tween) where T : Tween
        {
            if (tween is Tweener) tween.relative = true;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 end, float duration) =>
            new Tweener(transform, () => transform.position, v => transform.position = v, end, duration);

        public static Tweener DOScale(this Transform transform, Vector3 end, float duration) =>
            new Tweener(transform, () => transform.localScale, v => transform.localScale = v, end, duration);

        public static Tweener DOScale(this Transform transform, float end, float duration) =>
            transform.DOScale(new Vector3(end, end, end), duration);

        /// <summary>
        /// The RotateMode argument is ignored: the current eulerAngles are tweened as a plain
        /// vector to end, whereas DOTween's FastBeyond360 lets a rotation go past 360 degrees.
        /// </summary>
        public static Tweener DORotate(this Transform transform, Vector3 end, float duration, RotateMode mode) =>
            new Tweener(transform, () => transform.rotation.eulerAngles, v => transform.rotation = Quaternion.Euler(v.x, v.y, v.z), end, duration);

        public static Tweener DOFade(this Graphic graphic, float end, float duration) =>
            Fade(graphic, () => graphic.color, c => graphic.color = c, end, duration);

        public static Tweener DOFade(this SpriteRenderer renderer, float end, float duration) =>
            Fade(renderer, () => renderer.color, c => renderer.color = c, end, duration);

        public static Tweener DOFillAmount(this Image image, float end, float duration) =>
            new Tweener(image, () => new Vector3(image.fillAmount, 0), v => image.fillAmount = v.x, new Vector3(end, 0), duration);

        static Tweener Fade(Object target, Func<Color> get, Action<Color> set, float end, float duration) =>
            new Tweener(target, () => new Vector3(get().a, 0), v =>
            {
                var color = get();
                color.a = v.x;
                set(color);
            }, new Vector3(end, 0), duration);
    }
}
