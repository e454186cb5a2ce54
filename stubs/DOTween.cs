// Small working replacement for DOTween: tweens run over scaled time on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal UnityEngine.Object owner;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        // A new tween replaces the one its owner still runs.
        internal static Tweener Play(UnityEngine.Object owner, float duration, Action<float> apply)
        {
            // Starting a tween kills any tween still running on the same owner; real DOTween does
            // not do this by default, and both tweens would run.
            tweens.RemoveAll(t => ReferenceEquals(t.owner, owner));
            var tween = new Tweener { owner = owner, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t)) continue;
                if (t.owner == null) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration > 0 ? Mathf.Clamp01(t.elapsed / t.duration) : 1;
                t.apply(k);
                if (k < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.position.x;
            return DOTween.Play(target, duration, k =>
                target.position = new Vector3(Mathf.Lerp(from, endValue, k), target.position.y, target.position.z));
        }
    }

    // A move of target's local position to endValue, replayed from where it first started.
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id;
        public Transform target;
        public Vector3 endValue;
        public float duration = 1;
        private Vector3? from;

        public void DORestartById(string id)
        {
            if (this.id != id) return;
            var start = (from ?? (from = target.localPosition)).Value;
            target.localPosition = start;
            DOTween.Play(this, duration, k => target.localPosition = start + (endValue - start) * k);
        }
    }
}
