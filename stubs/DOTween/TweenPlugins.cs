// Stand-in for DOTween (DG.Tweening): how each value type moves from its start value to its end value.
using System;
using UnityEngine;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    internal static class TweenPlugins
    {
        static float Lerp(float a, float b, float t)
        {
            return t >= 1f ? b : a + (b - a) * t;
        }

        internal static float Float(TweenerCore<float, float, FloatOptions> c, float t)
        {
            return Lerp(c.mStartValue, c.mEndValue, t);
        }

        internal static Vector2 Vec2(TweenerCore<Vector2, Vector2, VectorOptions> c, float t)
        {
            Vector2 s = c.mStartValue, e = c.mEndValue;
            return new Vector2(Snap(Lerp(s.x, e.x, t), c.mPlugOptions), Snap(Lerp(s.y, e.y, t), c.mPlugOptions));
        }

        internal static Vector3 Vec3(TweenerCore<Vector3, Vector3, VectorOptions> c, float t)
        {
            Vector3 s = c.mStartValue, e = c.mEndValue;
            return new Vector3(Snap(Lerp(s.x, e.x, t), c.mPlugOptions), Snap(Lerp(s.y, e.y, t), c.mPlugOptions), Snap(Lerp(s.z, e.z, t), c.mPlugOptions));
        }

        static float Snap(float v, VectorOptions o)
        {
            return o.snapping ? (float)Math.Round(v) : v;
        }

        // Euler angles turned the short way round on each axis (never more than 180 degrees).
        internal static Quaternion Euler(TweenerCore<Quaternion, Vector3, QuaternionOptions> c, float t)
        {
            Vector3 s = c.mStartValue, e = c.mEndValue;
            return Quaternion.Euler(s.x + ShortDelta(s.x, e.x) * t, s.y + ShortDelta(s.y, e.y) * t, s.z + ShortDelta(s.z, e.z) * t);
        }

        static float ShortDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        internal static Quaternion Rotation(TweenerCore<Quaternion, Quaternion, NoOptions> c, float t)
        {
            return t >= 1f ? c.mEndValue : Quaternion.Lerp(c.mStartValue, c.mEndValue, t);
        }
    }
}
