// Stand-in for the ObjectPool plug-in: spawned objects are clones of their prefab, kept and reused
// once recycled.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static Dictionary<GameObject, Stack<GameObject>> pooled = new Dictionary<GameObject, Stack<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

	public static void CreatePool(this GameObject prefab)
	{
		if (!pooled.ContainsKey(prefab))
		{
			pooled[prefab] = new Stack<GameObject>();
		}
	}

	public static GameObject Spawn(this GameObject prefab, Transform parent)
	{
		var stack = pooled[prefab];
		var obj = stack.Count > 0 ? stack.Pop() : Object.Instantiate(prefab);
		prefabs[obj] = prefab;
		obj.transform.SetParent(parent);
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle(this GameObject obj)
	{
		obj.transform.SetParent(null);
		obj.SetActive(false);
		pooled[prefabs[obj]].Push(obj);
	}
}
