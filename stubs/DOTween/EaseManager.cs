// Stand-in for DOTween (DG.Tweening): the ease curves (Penner's formulas) as fractions of the duration.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        // t runs from 0 to 1; the result is the eased fraction.
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InOutCubic:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * t;
                    t -= 2;
                    return 0.5f * (t * t * t + 2);
                default:
                    return t;
            }
        }
    }
}
