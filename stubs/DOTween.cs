// Stand-in for DOTween (DG.Tweening): the Transform.DOScale shortcut with DOTween's default OutQuad ease, advanced by EngineLoop.RunFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal static readonly List<Tweener> all = new List<Tweener>();
        readonly Transform target;
        readonly Vector3 from, to;
        readonly float duration;
        float elapsed;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target; this.to = to; this.duration = duration;
            // The start scale is taken at creation. DOTween takes it when the tween first runs, so
            // any scale change made before then counts there but not here.
            from = target.localScale;
            all.Add(this);
        }

        internal static void StepAll(float dt)
        {
            foreach (var t in all.ToArray())
            {
                if (!t.target) { all.Remove(t); continue; }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.target.localScale = t.from + (t.to - t.from) * (k * (2 - k));
                if (k >= 1) all.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target, new Vector3(endValue, endValue, endValue), duration);
    }
}
