// Stand-in for the MiniJSON namespace (library not available here): src imports it but calls nothing in it; this type only makes the namespace exist for other assemblies.
namespace MiniJSON
{
	internal static class NamespaceMarker
	{
	}
}
