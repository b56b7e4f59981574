// Stand-in for DOTween's namespace DG.Tweening (library not available here): src only imports it. A namespace
// with no type does not reach other assemblies, so it holds one internal marker type.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
