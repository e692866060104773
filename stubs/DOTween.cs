// Stand-in for the DOTween plug-in's namespace (not its code): the scripts only name it in a using
// line and call nothing from it.
namespace DG.Tweening
{
}
