// Stand-in for DOTween (DG.Tweening): a tween that changes one value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
