// Stand-in for TextMesh Pro's namespace TMPro (library not available here): src only imports it. A namespace
// with no type does not reach other assemblies, so it holds one internal marker type.
namespace TMPro
{
    internal static class NamespaceMarker
    {
    }
}
