// Stand-in for DOTween (DG.Tweening): tweens advanced once per frame on Engine.Updating, with delay,
// loops (Restart, Yoyo, Incremental; -1 endless), relative values, a plain ease curve (start and
// end exact), OnStart/OnComplete, SetTarget, Kill(complete), Rewind, DOTween.Kill/KillAll/IsTweening,
// DOVirtual.DelayedCall.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    // Families of three (In, Out, InOut) in this order: Sine, Quad, Back, Bounce.
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float delay, duration, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, started, relative, unscaled, snap, shortest, paused;
        internal TweenCallback onStart, onComplete;
        internal Func<float[]> get;
        internal Action<float[]> set;
        internal float[] arg, start, end;
        internal Func<float[], float, float[]> eval; // paths and shakes: value at eased position t from start

        void Begin()
        {
            started = true;
            if (get != null && Guarded(() => start = get()))
            {
                end = eval != null ? eval(start, 1) : arg.Select((a, i) => relative ? start[i] + a : a).ToArray();
                if (shortest && !relative)
                    for (int i = 0; i < end.Length; i++) { float d = (end[i] - start[i]) % 360; end[i] = start[i] + (d > 180 ? d - 360 : d < -180 ? d + 360 : d); }
            }
            if (active) Call(onStart);
        }
        float[] At(int loop, float frac)
        {
            float p = Eases.Eval(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac);
            var v = eval != null ? eval(start, p) : p == 1 ? (float[])end.Clone() : start.Select((s, i) => s + (end[i] - s) * p).ToArray();
            for (int i = 0; i < v.Length; i++)
            {
                if (loopType == LoopType.Incremental) v[i] += (end[i] - start[i]) * loop;
                if (snap) v[i] = (float)Math.Round(v[i]);
            }
            return v;
        }
        // A getter or setter that throws (its object gone) kills the tween with a warning, as DOTween's safe mode does.
        bool Guarded(Action a)
        {
            try { a(); return true; }
            catch (Exception ex) { active = false; Debug.LogWarning("DOTween: tween killed, its target failed: " + ex.Message); return false; }
        }
        void Apply(int loop, float frac) { if (get != null && active) Guarded(() => set(At(loop, frac))); }
        static void Call(TweenCallback cb) { if (cb != null) Engine.Guard(() => cb()); }

        internal void Update()
        {
            if (!active || paused) return;
            if (target is UnityEngine.Object o && !o) { active = false; return; }
            time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (time < delay - 1e-5f) return;
            if (!started) { Begin(); if (!active) return; }
            float t = time - delay;
            if (duration <= 0 || (loops > 0 && t >= duration * loops - 1e-5f)) { Finish(); return; }
            int loop = (int)(t / duration);
            Apply(loop, (t - loop * duration) / duration);
        }
        void Finish()
        {
            Apply((loops > 0 ? loops : loopType == LoopType.Yoyo ? 2 : 1) - 1, 1);
            if (!active) return;
            active = false;
            Call(onComplete);
        }
        internal void Rewind(bool includeDelay)
        {
            if (started) Apply(0, 0);
            time = includeDelay ? 0 : delay;
            paused = true;
        }
        // An endless tween cannot complete, as in DOTween.
        internal void Complete()
        {
            if (!active || loops < 0) return;
            if (!started) { Begin(); if (!active) return; }
            Finish();
        }
    }
    public class Tweener : Tween
    {
        internal static Tweener Make(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
        {
            return DOTween.Add(new Tweener { target = target, get = get, set = set, arg = end, duration = duration });
        }
    }

    static class Eases
    {
        internal static float Eval(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (e == Ease.Linear) return t;
            if (e == Ease.Unset) e = Ease.OutQuad;
            int i = (int)e - 2, f = i / 3, k = i % 3;
            return k == 0 ? In(f, t) : k == 1 ? 1 - In(f, 1 - t) : t < 0.5f ? In(f, 2 * t) / 2 : 1 - In(f, 2 - 2 * t) / 2;
        }
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * (2.70158f * t - 1.70158f);
                default:
                    float u = 1 - t, b;
                    if (u < 1 / 2.75f) b = 7.5625f * u * u;
                    else if (u < 2 / 2.75f) { u -= 1.5f / 2.75f; b = 7.5625f * u * u + 0.75f; }
                    else if (u < 2.5f / 2.75f) { u -= 2.25f / 2.75f; b = 7.5625f * u * u + 0.9375f; }
                    else { u -= 2.625f / 2.75f; b = 7.5625f * u * u + 0.984375f; }
                    return 1 - b;
            }
        }
    }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            Engine.Updating -= Tick;
            Engine.Updating += Tick;
            return t;
        }
        static void Tick()
        {
            var list = tweens;
            for (int i = 0, n = list.Count; i < n && i < list.Count; i++) list[i].Update();
            list.RemoveAll(t => !t.active);
        }
        static bool Is(Tween t, object x) { return t.active && (ReferenceEquals(t.target, x) || ReferenceEquals(t, x)); }

        /// <summary>
        /// This stub does nothing here; in DOTween this call only presizes the tween pools, so
        /// skipping it changes no tween's behaviour.
        /// </summary>
        public static void SetTweensCapacity(int tweeners, int sequences) { }
        /// <summary>
        /// alsoCheckIfIsPlaying is ignored, so a paused tween, such as one after Rewind, still
        /// counts. In DOTween, passing true counts only tweens that are playing.
        /// </summary>
        public static bool IsTweening(object target, bool alsoCheckIfIsPlaying = false) { return target != null && tweens.Any(t => Is(t, target)); }
        // Kills the tweens whose target is targetOrTween, or that tween itself.
        public static int Kill(object targetOrTween, bool complete = false)
        {
            var list = tweens.Where(t => Is(t, targetOrTween)).ToArray();
            foreach (var t in list) t.Kill(complete);
            return list.Length;
        }
        public static int KillAll(bool complete = false)
        {
            var list = tweens.Where(t => t.active).ToArray();
            foreach (var t in list) t.Kill(complete);
            return list.Length;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Make(null, () => new float[] { getter() }, v => setter((int)Math.Round(v[0])), new float[] { endValue }, duration);
        }
        public static Tweener To(DOGetter<Rect> getter, DOSetter<Rect> setter, Rect endValue, float duration)
        {
            Func<Rect, float[]> a = r => new[] { r.x, r.y, r.width, r.height };
            return Tweener.Make(null, () => a(getter()), v => setter(new Rect(v[0], v[1], v[2], v[3])), a(endValue), duration);
        }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweener.Make(null, () => new[] { getter().a }, v => { var c = getter(); c.a = v[0]; setter(c); }, new[] { endValue }, duration);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Tween { duration = delay, onComplete = callback, unscaled = ignoreTimeScale, ease = Ease.Linear });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // The object that DOTween.Kill(target) and IsTweening(target) find the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class TweenExtensions
    {
        // Completing first sends the tween to its end and calls OnComplete; an endless tween is killed
        // where it stands.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete) t.Complete();
            t.active = false;
        }
        // Sends the tween back to its start values (before its delay too, unless told not) and pauses it.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null && t.active) t.Rewind(includeDelay);
        }
    }
}
