// Stand-in for DOTween's shortcut extensions (DG.Tweening): tweens on Transform, RectTransform and
// CanvasGroup whose target is the object they are called on. Paths pass through their points and
// end at the last; shakes end back at the start value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float[] A(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        static Vector3 V(float[] a) { return new Vector3(a[0], a[1], a[2]); }
        static Tweener Vec(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, bool snap)
        {
            var tw = Tweener.Make(t, () => A(get()), v => set(V(v)), A(end), d);
            tw.snap = snap;
            return tw;
        }
        static Tweener Axis(Transform t, bool local, int axis, float end, float d, bool snap)
        {
            var tw = Tweener.Make(t, () => new[] { A(local ? t.localPosition : t.position)[axis] }, v =>
            {
                var p = A(local ? t.localPosition : t.position);
                p[axis] = v[0];
                if (local) t.localPosition = V(p); else t.position = V(p);
            }, new[] { end }, d);
            tw.snap = snap;
            return tw;
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Vec(t, () => t.position, v => t.position = v, endValue, duration, snapping); }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Axis(t, false, 0, endValue, duration, snapping); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Axis(t, false, 1, endValue, duration, snapping); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Vec(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, snapping); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Axis(t, true, 0, endValue, duration, snapping); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Axis(t, true, 1, endValue, duration, snapping); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Vec(t, () => t.localScale, v => t.localScale = v, endValue, duration, false); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        // Fast takes the shortest way to the end angles; FastBeyond360 turns by the full difference.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tw = Vec(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, false);
            // WorldAxisAdd and LocalAxisAdd get no axis math here: they tween the Euler angles
            // just as FastBeyond360 does, whereas DOTween adds the rotation about the world or
            // local axes.
            tw.shortest = mode == RotateMode.Fast;
            return tw;
        }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            var tw = Tweener.Make(t, () => new[] { t.anchoredPosition.x, t.anchoredPosition.y }, v => t.anchoredPosition = new Vector2(v[0], v[1]), new[] { endValue.x, endValue.y }, duration);
            tw.snap = snapping;
            return tw;
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }

        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored here. In DOTween the first two set the
        /// look-ahead orientation and how finely a curved path is sampled, and the last only
        /// colours the editor gizmo.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(Vec(t, () => t.position, v => t.position = v, default(Vector3), duration, false), path, pathType);
        }
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(Vec(t, () => t.localPosition, v => t.localPosition = v, default(Vector3), duration, false), path, pathType);
        }
        // Runs from the start value through the points at even speed (by chord length).
        static Tweener Path(Tweener tw, Vector3[] points, PathType type)
        {
            tw.eval = (s, t) =>
            {
                var p = new List<Vector3> { V(s) };
                p.AddRange(points);
                int n = p.Count - 1;
                var len = new float[n];
                float total = 0;
                for (int i = 0; i < n; i++) { var d = p[i + 1] - p[i]; total += len[i] = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
                if (t >= 1 || total <= 0) return A(p[n]);
                float at = Math.Max(t, 0) * total;
                int k = 0;
                while (k < n - 1 && at > len[k]) { at -= len[k]; k++; }
                float u = len[k] > 0 ? Math.Min(at / len[k], 1) : 1;
                Vector3 a = p[Math.Max(k - 1, 0)], b = p[k], c = p[k + 1], e = p[Math.Min(k + 2, n)];
                if (type == PathType.Linear) return A(b + (c - b) * u);
                return A(0.5f * (2 * b + (c - a) * u + (2 * a - 5 * b + 4 * c - e) * (u * u) + (3 * b - a - 3 * c + e) * (u * u * u)));
            };
            return tw;
        }

        /// <summary>
        /// randomness is ignored here: each axis follows a fixed sine wave, so every run of the
        /// shake is the same. DOTween instead picks random shake directions, spread by randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(Vec(t, () => t.localPosition, v => t.localPosition = v, default(Vector3), duration, snapping), new Vector3(strength, strength, 0), vibrato, duration, fadeOut);
        }
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return t.DOShakeRotation(duration, new Vector3(0, 0, strength), vibrato, randomness, fadeOut);
        }
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(Vec(t, () => t.localEulerAngles, v => t.localEulerAngles = v, default(Vector3), duration, false), strength, vibrato, duration, fadeOut);
        }
        // Oscillates about the start value, vibrato times a second, and ends on it.
        static Tweener Shake(Tweener tw, Vector3 strength, int vibrato, float duration, bool fadeOut)
        {
            var str = A(strength);
            double w = 2 * Math.PI * Math.Max(1, vibrato * duration);
            tw.eval = (s, t) =>
            {
                var v = (float[])s.Clone();
                if (t <= 0 || t >= 1) return v;
                for (int i = 0; i < 3; i++) v[i] += str[i] * (fadeOut ? 1 - t : 1) * (float)Math.Sin(w * t * (1 + 0.3 * i));
                return v;
            };
            tw.ease = Ease.Linear;
            return tw;
        }
    }
}
