// Stands in for UnityEngine.Texture: an image known only by its size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 1;
		public int height = 1;
	}
}
