// Replacement for DOTween (DG.Tweening.Ease, LoopType, PathMode, PathType, RotateMode).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InCubic,
        OutCubic,
        InOutCubic,
        InCirc,
        OutElastic
    }

    public enum LoopType
    {
        // Each loop starts again from the start value.
        Restart,
        // Each loop goes the other way.
        Yoyo
    }

    public enum PathMode
    {
        Full3D,
        TopDown2D
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum RotateMode
    {
        // The shortest way to the end angles (each below 360).
        Fast,
        // From the start angles to the end angles as given, whole turns included.
        FastBeyond360
    }
}
