// Small working replacement for DOTween (not DOTween itself): tweens and sequences that move their
// values frame by frame once played, driven by a hidden behaviour's Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public abstract class Tween {
        internal float duration;
        internal float elapsed; // while played on its own
        bool started;
        internal bool complete;

        internal virtual void Begin() { }
        internal abstract void Apply(float time);

        // Moves the tween to `time` seconds after its start; it begins from where its value is then.
        internal void Goto(float time) {
            if (!started) {
                started = true;
                Begin();
            }
            Apply(Math.Min(time, duration));
            complete = time >= duration;
        }
    }

    public class Tweener : Tween {
        readonly Action begin;
        readonly Action<float> apply;

        // apply gets the share of the duration that has passed, from 0 to 1.
        internal Tweener(float duration, Action begin, Action<float> apply) {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin(); }
        internal override void Apply(float time) { apply(duration > 0 ? time / duration : 1f); }
    }

    public sealed class Sequence : Tween {
        readonly List<(float at, Tween tween)> steps = new List<(float, Tween)>();
        internal float lastAt;

        internal Sequence Insert(float at, Tween tween) {
            steps.Add((at, tween));
            lastAt = at;
            duration = Math.Max(duration, at + tween.duration);
            return this;
        }

        internal override void Apply(float time) {
            foreach (var (at, tween) in steps) {
                if (time >= at && !tween.complete) tween.Goto(time - at);
            }
        }
    }

    public static class DOTween {
        static readonly List<Tween> playing = new List<Tween>();
        static TweenRunner runner;

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Play(Tween tween) {
            if (runner == null || !Engine.Holds(runner)) {
                playing.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            if (!playing.Contains(tween)) playing.Add(tween);
        }

        class TweenRunner : MonoBehaviour {
            void Update() {
                foreach (var tween in playing.ToArray()) {
                    // A tween starts on the first frame after Play, from where its value is then.
                    tween.Goto(tween.elapsed);
                    tween.elapsed += Time.deltaTime;
                    if (tween.complete) playing.Remove(tween);
                }
            }
        }
    }

    public static class TweenSettingsExtensions {
        public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.duration, t); }
        public static Sequence Join(this Sequence s, Tween t) { return s.Insert(s.lastAt, t); }

        public static Sequence AppendInterval(this Sequence s, float interval) {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
            return s.Insert(s.duration, new Tweener(0, () => callback(), _ => { }));
        }
    }

    public static class TweenExtensions {
        /// <summary>
        /// Only Play starts a tween in this stub; DOTween, by default, plays each tween and
        /// sequence on its own as soon as it is made.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween {
            DOTween.Play(t);
            return t;
        }

        public static bool IsComplete(this Tween t) { return t.complete; }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            var from = Vector3.zero;
            return new Tweener(duration, () => from = target.localScale,
                share => target.localScale = from + (endValue - from) * share);
        }

        // Moves the position about by up to `strength`, less as it goes, and puts it back at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f) {
            var from = Vector3.zero;
            // The shake is seeded from the duration, so tweens of equal duration follow the same
            // path each time, unlike DOTween's shake, which is random.
            var random = new System.Random(duration.GetHashCode());
            return new Tweener(duration, () => from = target.localPosition, share => {
                var reach = share >= 1f ? 0f : strength * (1f - share);
                var offset = new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, 0);
                target.localPosition = from + offset * reach;
            });
        }
    }

    public static class ShortcutExtensions46 {
        public static Tweener DOFade(this Image target, float endValue, float duration) {
            var from = 0f;
            return new Tweener(duration, () => from = target.color.a, share => {
                var color = target.color;
                color.a = from + (endValue - from) * share;
                target.color = color;
            });
        }
    }
}
