// Stands in for UnityEngine.Sprite: a named picture, cut from a texture's rectangle.
namespace UnityEngine
{
	public class Sprite : Object
	{
		Texture2D tex;
		Rect area;

		public Texture2D texture { get { return tex; } }
		public Rect rect { get { return area; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { tex = texture, area = rect }; }
	}
}
