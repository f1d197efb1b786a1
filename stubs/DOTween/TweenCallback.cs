// Stand-in for DOTween (DG.Tweening): the callback type of OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
