// Replacement for DOTween (DG.Tweening.Plugins.Options): the option types that name a tween's
// kind in TweenerCore; they carry nothing.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    // Tweens whose DOTween option type src never names (ints, colours, paths, punches).
    internal struct NoOptions
    {
    }
}
