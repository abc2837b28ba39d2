// Stands in for UnityEngine.AudioClip: a named sound with a length in seconds (1 s unless its asset says otherwise).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}
}
