// Stand-in for the iTween add-on namespace iTweenTimeline (library not available here): src only imports it. A namespace
// with no type does not reach other assemblies, so it holds one internal marker type.
namespace iTweenTimeline
{
    internal static class NamespaceMarker
    {
    }
}
