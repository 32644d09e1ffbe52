// Small working replacement for DOTween (namespace DG.Tweening), written from the game's calls: only the
// tweens, settings and eases that it uses. The Unity stand-in's Engine.Frame advances the tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these three of DOTween's eases exist here; OutQuad is the default, as in DOTween.
    /// </summary>
    public enum Ease { OutQuad, OutBack, InBack }

    public class Tween
    {
        internal static readonly List<Tween> all = new List<Tween>();
        const float back = 1.70158f;

        // Reads the value that the tween starts from, once its delay is over, and gives its setter.
        readonly Func<Action<float>> begin;
        readonly float duration;
        float delay, elapsed;
        Ease ease = Ease.OutQuad;
        Action onComplete;
        Action<float> apply;

        /// <summary>
        /// Each tween runs from creation; DOTween's Play, Pause and Kill controls are absent here.
        /// </summary>
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            all.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (var tween in all.ToArray())
            {
                tween.elapsed += deltaTime;
                float progress = Math.Min(1, (tween.elapsed - tween.delay + 0.001f) / tween.duration);
                if (progress <= 0)
                {
                    continue;
                }
                tween.apply ??= tween.begin();
                // The tween ends on its end value.
                tween.apply(progress == 1 ? 1 : tween.ease switch
                {
                    Ease.OutBack => (progress - 1) * (progress - 1) * ((back + 1) * (progress - 1) + back) + 1,
                    Ease.InBack => progress * progress * ((back + 1) * progress - back),
                    _ => progress * (2 - progress),
                });
                if (progress == 1)
                {
                    all.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            new Tween(duration, () =>
            {
                Vector3 from = get(), to = end(from);
                return p => set(from + (to - from) * p);
            });

        public static Tween DOScale(this Transform transform, Vector3 end, float duration) =>
            To(duration, () => transform.localScale, v => transform.localScale = v, _ => end);

        public static Tween DORotate(this Transform transform, Vector3 end, float duration) =>
            To(duration, () => transform.eulerAngles, v => transform.eulerAngles = v, _ => end);

        public static Tween DOMove(this Transform transform, Vector3 end, float duration) =>
            To(duration, () => transform.position, v => transform.position = v, _ => end);

        public static Tween DOLocalMoveX(this Transform transform, float end, float duration) =>
            To(duration, () => transform.localPosition, v => transform.localPosition = v, from => new Vector3(end, from.y, from.z));

        public static Tween DOFade(this MaskableGraphic graphic, float end, float duration) =>
            new Tween(duration, () =>
            {
                float from = graphic.color.a;
                return p => graphic.color.a = from + (end - from) * p;
            });
    }
}
