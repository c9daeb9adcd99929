// Stand-in for DOTween (DG.Tweening): tweens of a Transform's position, rotation and scale that run
// over the engine's simulated time, set the values they tween and call OnComplete. A hidden object
// (DG.Tweening.Core.DOTweenComponent) drives them once per frame, as DOTween's own does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();

    public class Tween
    {
        internal readonly object target;
        internal bool isPlaying = true;
        internal bool killed;
        float duration;
        float elapsed;
        bool started;
        bool speedBased;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        readonly Func<float> startup;
        readonly Action<float> apply;

        /// <summary>startup takes the start value on the tween's first update and returns the distance to go;
        /// apply sets the value at the eased position (0 = start, 1 = end).</summary>
        internal Tween(object target, float duration, Func<float> startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTween.Add(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>The duration given is a speed in units per second.</summary>
        public Tween SetSpeedBased()
        {
            speedBased = true;
            return this;
        }

        /// <summary>Advances by dt seconds; true when the tween has ended.</summary>
        internal bool Step(float dt)
        {
            if (!started)
            {
                started = true;
                float distance = startup();
                if (speedBased) duration = duration > 0f ? distance / duration : 0f;
            }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(Evaluate(t));
            if (t < 1f) return false;
            if (onComplete != null) onComplete();
            return true;
        }

        internal void Complete()
        {
            if (!started) startup();
            started = true;
            elapsed = duration;
            apply(1f);
            if (onComplete != null) onComplete();
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static Core.DOTweenComponent s_component;

        internal static void Add(Tween t)
        {
            if (s_component == null)
            {
                // A fresh engine (or the first tween): the old tweens went with the old objects.
                s_tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_component = go.AddComponent<Core.DOTweenComponent>();
            }
            s_tweens.Add(t);
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.killed) continue;
                UnityEngine.Object o = t.target as UnityEngine.Object;
                if (!ReferenceEquals(o, null) && o == null) t.killed = true;
                else if (t.isPlaying && t.Step(dt)) t.killed = true;
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        public static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in s_tweens)
                if (!t.killed && Equals(t.target, targetOrId) && t.isPlaying)
                {
                    t.isPlaying = false;
                    n++;
                }
            return n;
        }

        public static int Play(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in s_tweens)
                if (!t.killed && Equals(t.target, targetOrId) && !t.isPlaying)
                {
                    t.isPlaying = true;
                    n++;
                }
            return n;
        }

        /// <summary>Ends the tweens of the target; with complete they first jump to their end and call OnComplete.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
                if (!t.killed && Equals(t.target, targetOrId))
                {
                    t.killed = true;
                    if (complete) t.Complete();
                    n++;
                }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tween(target, duration,
                () => { start = target.position; return Vector3.Distance(start, endValue); },
                t => target.position = start + (endValue - start) * t);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tween(target, duration,
                () => { start = target.localScale; return Vector3.Distance(start, endValue); },
                t => target.localScale = start + (endValue - start) * t);
        }

        /// <summary>LocalAxisAdd and WorldAxisAdd turn by endValue (Euler angles) about the local or world axes;
        /// the other modes turn to the rotation endValue.</summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion startLocal = Quaternion.identity, startWorld = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            return new Tween(target, duration,
                () => { startLocal = target.localRotation; startWorld = target.rotation; startEuler = target.eulerAngles; return endValue.magnitude; },
                t =>
                {
                    if (mode == RotateMode.LocalAxisAdd) target.localRotation = startLocal * Quaternion.Euler(endValue * t);
                    else if (mode == RotateMode.WorldAxisAdd) target.rotation = Quaternion.Euler(endValue * t) * startWorld;
                    else target.eulerAngles = startEuler + (endValue - startEuler) * t;
                });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object that drives every tween once per frame.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

// DOTween's path plug-in (DOPath); one file imports it, nothing of it is called.
namespace DG.Tweening.Plugins.Core.PathCore
{
}
