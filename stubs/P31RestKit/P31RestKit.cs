// Stand-in for the P31RestKit library (not available here): src only names the namespace in a using line and calls
// nothing in it. A namespace is only seen from another assembly when it holds a type, hence the one internal marker.
namespace P31RestKit
{
    internal static class NamespaceMarker
    {
    }
}
