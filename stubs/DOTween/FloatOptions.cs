// Stand-in for DOTween (DG.Tweening): the options of a float tween (none are set by the game).
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions : IPlugOptions
    {
    }
}
