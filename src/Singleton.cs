using UnityEngine;

/// <summary>
/// The scene's one behaviour of type T: Instance finds it, or creates it when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	public static T Instance
	{
		get
		{
			var instance = FindObjectOfType<T>();
			if (instance == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
