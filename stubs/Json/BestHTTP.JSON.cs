// Stand-in for the Best HTTP asset's JSON namespace: the game imports it and uses nothing from it.
// A namespace exists in a compiled assembly only through a type in it, hence this internal, empty one.
namespace BestHTTP.JSON
{
	internal static class NamespaceMarker {
	}
}
