// Stand-in for the SmartFox 2X client library's logging namespace: the game imports it and uses nothing from it.
// A namespace exists in a compiled assembly only through a type in it, hence this internal, empty one.
namespace Sfs2X.Logging
{
	internal static class NamespaceMarker {
	}
}
