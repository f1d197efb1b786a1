// Stand-in for DOTween (DG.Tweening): the ease types the game uses, with OutQuad as the default.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InOutCubic
    }
}
