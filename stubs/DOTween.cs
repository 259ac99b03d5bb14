// Stand-in for DOTween, which can't be had here: DOMove tweens, advanced by the Unity stand-in's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal bool snapping;
        Action onComplete;

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float k = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
            // Moves linearly in this stub, while DOTween eases with OutQuad unless another ease is
            // set.
            var p = k < 1 ? new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k) : to;
            target.position = snapping ? new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z)) : p;
            if (k < 1)
                return;
            Engine.tweens.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
        {
            var tween = new Tween { target = target, from = target.position, to = endValue, duration = duration, snapping = snapping };
            Engine.tweens.Add(tween);
            return tween;
        }
    }
}
