// Replacement for DOTween (the ease curves of DG.Tweening.Ease).
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        // The eased value of a fraction of the way (0 to 1); 0 and 1 give exactly 0 and 1.
        internal static float Evaluate(Ease? ease, float t)
        {
            if (t <= 0)
            {
                return 0;
            }
            if (t >= 1)
            {
                return 1;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * t) - 1) / 2;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) * (2 - 2 * t) / 2;
                case Ease.InCirc:
                    return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutElastic:
                    // Period of 0.3 of the duration, overshooting then settling on 1.
                    return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * (2 * MathF.PI / 3)) + 1;
                default:
                    // OutQuad, DOTween's default ease.
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }
}
