// Stand-in for DOTween (DG.Tweening): tweens and sequences that move values over scaled time, stepped by Engine.cs
// after Update. A tween reads its start value when it first runs, unless From set it; eases are simple curves.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace DG.Tweening {
    public enum Ease { OutQuad, Linear, InExpo, InOutCubic, InOutFlash }

    public enum ShakeRandomnessMode { Full, Harmonic }

    public abstract class Tween {
        internal float duration, elapsed;
        internal Ease ease;
        internal Action onComplete;
        internal object target;
        internal bool begun, complete, killed;

        protected Tween() => DOTween.running.Add(this);

        internal abstract void Apply(float time);

        internal bool Goto(float time) {
            Apply(time);
            if (time >= duration && !complete) {
                complete = true;
                onComplete?.Invoke();
            }
            return complete;
        }
    }

    public class Tweener : Tween {
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float end;
        float start;

        internal Tweener(object target, Func<float> getter, Action<float> setter, float end, float duration) {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        public Tweener From(float value) {
            begun = true;
            start = value;
            setter(value);
            return this;
        }

        internal override void Apply(float time) {
            if (!begun) {
                begun = true;
                start = getter();
            }
            var p = duration > 0 ? Math.Min(1, time / duration) : 1;
            setter(start + (end - start) * Curve(p));
        }

        float Curve(float p) => ease switch {
            Ease.Linear => p,
            Ease.InExpo => p <= 0 ? 0 : MathF.Pow(2, 10 * p - 10),
            Ease.InOutCubic => p < 0.5f ? 4 * p * p * p : 1 - MathF.Pow(2 - 2 * p, 3) / 2,
            Ease.InOutFlash => p * p * (3 - 2 * p),
            _ => 1 - (1 - p) * (1 - p)
        };
    }

    class CallbackTween : Tween {
        readonly Action callback;
        internal CallbackTween(Action callback) => this.callback = callback;

        internal override void Apply(float time) {
            if (begun) return;
            begun = true;
            callback();
        }
    }

    public class Sequence : Tween {
        readonly List<(float at, Tween tween)> steps = new();
        float lastStart;

        public Sequence Append(Tween tween) {
            lastStart = duration;
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween) => Insert(lastStart, tween);

        public Sequence AppendInterval(float interval) {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback) => Insert(duration, new CallbackTween(callback));

        Sequence Insert(float at, Tween tween) {
            DOTween.running.Remove(tween);
            steps.Add((at, tween));
            duration = Math.Max(duration, at + tween.duration);
            return this;
        }

        internal override void Apply(float time) {
            for (var i = 0; i < steps.Count; i++) {
                var (at, tween) = steps[i];
                if (time >= at && !tween.complete) tween.Goto(time - at);
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> running = new();

        public static Sequence Sequence() => new();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            new(null, getter, setter, endValue, duration);

        // A tween whose target was destroyed stops, as in DOTween's safe mode.
        internal static void Step(float deltaTime) {
            foreach (var tween in running.ToList()) {
                if (tween.killed || tween.target is UnityEngine.Object o && o == null) {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                try {
                    if (tween.Goto(tween.elapsed)) running.Remove(tween);
                } catch (Exception e) {
                    running.Remove(tween);
                    Engine.LogException(e);
                }
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, Action action) where T : Tween {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            new(target, () => target.color.a, a => target.color.a = a, endValue, duration);

        public static Tweener DOFade(this TextMeshPro target, float endValue, float duration) =>
            new(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            new(target, () => target.volume, v => target.volume = v, endValue, duration);

        /// <summary>
        /// This stub reads only the x scale as the start and sets all three axes to the same value,
        /// so a non-uniform scale turns uniform on the first step. DOTween tweens each axis from
        /// its own start.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new(target, () => target.localScale.x, s => target.localScale = Vector3.one * s, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            new(target, () => target.localScale.y, s => target.localScale.y = s, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) {
            var from = default(Vector3);
            return new Tweener(target, () => {
                from = target.position;
                return 0;
            }, p => target.position = from + (endValue - from) * p, 1, duration);
        }

        // Harmonic shake: the scale swings vibrato times around where it was, dying out if fadeOut, and ends there.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool fadeOut, ShakeRandomnessMode randomnessMode) {
            var rest = default(Vector3);
            // This stub ignores randomness and randomnessMode and always scales along the current
            // scale, whereas DOTween uses randomness to vary the shake.
            return new Tweener(target, () => {
                rest = target.localScale;
                return 0;
            }, p => target.localScale = rest * (1 + strength * Mathf.Sin(p * vibrato * Mathf.PI) * (fadeOut ? 1 - p : 1)), 1, duration) {
                ease = Ease.Linear
            };
        }

        /// <summary>
        /// This stub returns nothing and takes no complete flag. DOTween's DOKill accepts an
        /// optional complete argument and returns the number of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target) {
            foreach (var tween in DOTween.running.Where(t => t.target == (object)target)) tween.killed = true;
        }
    }
}
