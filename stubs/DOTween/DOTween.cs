// Stands in for DOTween (DG.Tweening): tweens and sequences that the game's scripts create, advanced by UnityEngine.Loop's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InBack, OutBack, InOutQuart }

    /// <summary>
    /// Only Restart exists in this stub, while DOTween also has Yoyo and Incremental.
    /// </summary>
    public enum LoopType { Restart }

    public abstract class Tween
    {
        internal float duration, position;
        internal Ease ease;
        internal int loops = 1, completedLoops;
        internal bool playing = true, autoKill = true, killed, complete, startupDone;
        internal TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Goto(float p);      // p: time within one loop, 0..duration
        internal virtual void Rewind() { }
        internal abstract bool TargetDestroyed();

        internal void EnsureStartup()
        {
            if (!startupDone) { startupDone = true; Startup(); }
        }

        /// <summary>Moves the tween on by dt; returns true when it has completed.</summary>
        internal bool Advance(float dt)
        {
            EnsureStartup();
            position += dt;
            while (position >= duration)
            {
                Goto(duration);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { complete = true; Fire(onComplete); return true; }
                if (duration <= 0) return false;
                position -= duration;
                Rewind();
            }
            Goto(position);
            return false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (t - 1) * (t - 1) * (t - 1) * (t - 1);
                default: return -t * (t - 2); // OutQuad, DOTween's default
            }
        }
    }

    /// <summary>A tween of one value (a Vector3; a fade uses x) from where it is at its start to an end value.</summary>
    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object _target;
        readonly Func<Vector3> _get;
        readonly Action<Vector3> _set;
        readonly Vector3 _end;
        Vector3 _start;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            _target = target; _get = get; _set = set; _end = end;
            this.duration = duration;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override void Startup() => _start = _get();
        internal override bool TargetDestroyed() => _target == null;

        internal override void Goto(float p)
        {
            if (TargetDestroyed()) return;
            float k = Evaluate(ease, duration > 0 ? p / duration : 1);
            _set(_start + (_end - _start) * k);
        }

        internal override void Rewind()
        {
            if (startupDone) Goto(0);
        }
    }

    /// <summary>Tweens played one after another.</summary>
    public sealed class Sequence : Tween
    {
        internal readonly List<(Tween tween, float offset)> parts = new List<(Tween, float)>();
        readonly HashSet<Tween> _done = new HashSet<Tween>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal override bool TargetDestroyed()
        {
            foreach (var part in parts) if (part.tween.TargetDestroyed()) return true;
            return false;
        }

        internal override void Goto(float p)
        {
            float at = duration > 0 ? Math.Min(duration, Evaluate(ease, p / duration) * duration) : 0;
            foreach (var (tween, offset) in parts)
            {
                if (at < offset || _done.Contains(tween)) continue;
                tween.EnsureStartup();
                if (at - offset >= tween.duration)
                {
                    tween.Goto(tween.duration);
                    _done.Add(tween);
                    Fire(tween.onComplete);
                }
                else tween.Goto(at - offset);
            }
        }

        internal override void Rewind()
        {
            _done.Clear();
            for (int i = parts.Count - 1; i >= 0; i--)
                if (parts[i].tween.startupDone) parts[i].tween.Goto(0);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween() { Loop.Tweens += Update; }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t) => _tweens.Add(t);
        internal static void Remove(Tween t) => _tweens.Remove(t);

        static void Update(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (t.killed || t.TargetDestroyed()) { t.Kill(); continue; }
                if (!t.playing || t.complete) continue;
                try
                {
                    if (t.Advance(dt) && t.autoKill) t.Kill();
                }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null) return s;
            DOTween.Remove(t);
            s.parts.Add((t, s.duration));
            s.duration += t.duration;
            return s;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { if (t != null) t.loops = loops; return t; }
        /// <summary>
        /// This stub ignores isIndependentUpdate, so tweens always advance by the step Loop passes;
        /// in DOTween, true makes a tween run independently of Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }

        public static void Kill(this Tween t)
        {
            if (t == null || t.killed) return;
            t.killed = true;
            DOTween.Remove(t);
            if (t is Sequence s) foreach (var part in s.parts) part.tween.Kill();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, () => target.position, v => target.position = v, endValue, duration);

        /// <summary>
        /// This stub ignores snapping, while DOTween rounds the values to whole numbers when
        /// snapping is true.
        /// </summary>
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => new Tweener(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => new Tweener(target, () => new Vector3(target.color.a, 0, 0),
                v => { var c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0, 0), duration);
    }
}
