// Stand-in for DOTween (DG.Tweening): the scripts import the namespace but call none of it, so only the entry class is here.
namespace DG.Tweening
{
    public static class DOTween { }
}
