// Stand-in for DOTween, not the library itself: the panels import DG.Tweening and call nothing
// from it, so the namespace alone is declared.
namespace DG.Tweening
{
}
