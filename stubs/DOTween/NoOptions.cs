// Stand-in for DOTween (DG.Tweening): the empty options of a quaternion-to-quaternion tween.
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions : IPlugOptions
    {
    }
}
