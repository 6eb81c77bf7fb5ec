// Stand-in for DOTween (DG.Tweening): DOMove, DOLocalMove, DOLocalMoveY and DOScale on a Transform,
// and OnComplete. A tween runs on the engine stand-in's frame loop (Engine.AddUpdater).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal TweenCallback onComplete;
    }

    /// <summary>Moves linearly from the value at its first frame to the end value, then calls OnComplete once.</summary>
    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 to;
        readonly float duration;
        Vector3 from;
        double elapsed;
        bool started;

        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration;
            Engine.AddUpdater(Step);
        }

        bool Step(float dt)
        {
            if (target == null) return false;
            if (!started) { started = true; from = get(); }
            elapsed += dt;
            // The fraction elapsed/duration goes to Lerp unchanged, so the motion is linear;
            // DOTween's default ease is OutQuad, not linear.
            if (elapsed < duration - 1e-4)
            {
                set(Vector3.Lerp(from, to, (float)(elapsed / duration)));
                return true;
            }
            set(to);
            try { onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored in all these shortcuts; in DOTween, true rounds the tweened values
        /// to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            new Tweener(target, () => new Vector3(0, target.localPosition.y, 0),
                v => { var p = target.localPosition; p.y = v.y; target.localPosition = p; }, new Vector3(0, endValue, 0), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
    }
}
