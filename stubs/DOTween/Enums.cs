// Stand-in for DOTween (DG.Tweening): the ease, loop and rotate kinds the game names, and the ease curves.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only nine ease kinds exist here, while DOTween's Ease also has many others, such as InSine,
    /// OutExpo and InOutCirc, and begins with Unset.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        OutElastic,
        InOutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// DOTween's RotateMode also has Fast, FastBeyond360 and WorldAxisAdd, but this stub keeps only
    /// the local additive mode.
    /// </summary>
    public enum RotateMode
    {
        // Adds the given euler angles to the start rotation, in local axes (a full turn stays a full turn).
        LocalAxisAdd
    }

    internal static class EaseCurve
    {
        /// <summary>
        /// This overshoot is fixed here, though DOTween lets settings or SetEase change it.
        /// </summary>
        const float Overshoot = 1.70158f;

        // Maps the linear fraction t in [0, 1] to the eased fraction (back and elastic leave [0, 1]).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((Overshoot + 1) * t + Overshoot) + 1;
                case Ease.InOutBack:
                    {
                        float s = Overshoot * 1.525f;
                        t *= 2;
                        if (t < 1)
                        {
                            return 0.5f * (t * t * ((s + 1) * t - s));
                        }
                        t -= 2;
                        return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                    }
                case Ease.InBounce:
                    return 1 - OutBounce(1 - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * 2 * Mathf.PI / 0.3f) + 1;
                case Ease.InOutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    t = t * 2 - 1;
                    if (t < 0)
                    {
                        return -0.5f * Mathf.Pow(2, 10 * t) * Mathf.Sin((t - 0.1125f) * 2 * Mathf.PI / 0.45f);
                    }
                    return 0.5f * Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.1125f) * 2 * Mathf.PI / 0.45f) + 1;
                default:
                    return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
