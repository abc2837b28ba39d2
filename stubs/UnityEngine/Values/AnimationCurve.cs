// Stands in for UnityEngine.AnimationCurve: here always the straight line from (0, 0) to (1, 1).
namespace UnityEngine
{
	public class AnimationCurve
	{
		public float Evaluate(float time) { return Mathf.Clamp01(time); }
	}
}
