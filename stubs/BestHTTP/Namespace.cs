// Stand-in for the BestHTTP namespace (library not available here): src imports it but calls nothing in it; this type only makes the namespace exist for other assemblies.
namespace BestHTTP
{
	internal static class NamespaceMarker
	{
	}
}
