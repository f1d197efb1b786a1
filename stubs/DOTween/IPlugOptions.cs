// Stand-in for DOTween (DG.Tweening): the marker interface of the plug-in option structs.
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions
    {
    }
}
