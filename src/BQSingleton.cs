using UnityEngine;

/// <summary>
/// One manager component per type, reached through Instance. The first access makes it when there
/// is none: a GameObject named after the type, carrying T.
/// </summary>
public class BQSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// Unity's null: a destroyed component, or one whose GameObject is gone, counts as none.
			if (instance == null || instance.gameObject == null)
			{
				// Made inactive first so that T's Awake, which runs on activation, already finds
				// Instance set.
				GameObject go = new GameObject(typeof(T).Name);
				go.SetActive(false);
				instance = go.AddComponent<T>();
				go.SetActive(true);
			}
			return instance;
		}
	}
}
