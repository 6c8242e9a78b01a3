// Stand-in for the DOTween asset: tweens run over game time, driven by a hidden "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool done;

        internal abstract void Apply(float easedFraction);

        internal void Advance(float deltaTime)
        {
            if (Object.IsNull(target)) { done = true; return; }
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            done = t >= 1f;
            Apply(done ? 1f : Evaluate(ease, t));
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float from, to;
        readonly Action<float> setter;

        internal Tweener(Object target, float from, float to, float duration, Action<float> setter)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.setter = setter;
            DOTweenComponent.Add(this);
        }

        internal override void Apply(float easedFraction)
        {
            setter(easedFraction >= 1f ? to : from + (to - from) * easedFraction);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            // The start value is read here, when the tween is made. DOTween itself reads it when
            // the tween starts on its first update, so a move made between creation and that
            // update is lost in this stub.
            return new Tweener(target, target.localPosition.x, endValue, duration, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            });
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                instance = go.AddComponent<DOTweenComponent>();
                DontDestroyOnLoad(go);
            }
            tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.done) tween.Advance(Time.deltaTime);
            tweens.RemoveAll(t => t.done);
        }
    }
}
