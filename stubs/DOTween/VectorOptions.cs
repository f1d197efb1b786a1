// Stand-in for DOTween (DG.Tweening): the options of a vector tween.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions : IPlugOptions
    {
        // Round every value to a whole number (DOMove's snapping argument).
        public bool snapping;
    }
}
