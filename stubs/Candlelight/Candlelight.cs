// Stand-in for the Candlelight property-backing library's namespace Candlelight (library not available here): src only imports it. A namespace
// with no type does not reach other assemblies, so it holds one internal marker type.
namespace Candlelight
{
    internal static class NamespaceMarker
    {
    }
}
