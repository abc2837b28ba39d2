// Stands in for UnityEngine.Texture2D: a blank image of a size; a Resources asset may list the sprites cut from it.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		/// The sprites cut from this texture, as Resources.LoadAll<Sprite> on its path returns them.
		internal Sprite[] sprites = new Sprite[0];

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
