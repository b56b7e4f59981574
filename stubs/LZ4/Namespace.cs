// Stand-in for the LZ4 namespace (library not available here): src imports it but calls nothing in it (no LZ4Codec call); this type only makes the namespace exist for other assemblies.
namespace LZ4
{
	internal static class NamespaceMarker
	{
	}
}
