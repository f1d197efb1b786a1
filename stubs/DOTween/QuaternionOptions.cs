// Stand-in for DOTween (DG.Tweening): the options of a rotation tween given in Euler angles (none are set by the game).
namespace DG.Tweening.Plugins.Options
{
    public struct QuaternionOptions : IPlugOptions
    {
    }
}
