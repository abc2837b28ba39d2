// Stand-in for the Facebook SDK's MiniJSON namespace: the game imports it and uses nothing from it.
// A namespace exists in a compiled assembly only through a type in it, hence this internal, empty one.
namespace Facebook.MiniJSON
{
	internal static class NamespaceMarker {
	}
}
