/*
 * Reuses GameObjects instead of destroying them. Despawned objects are kept in per-name queues,
 * and Spawn hands one of these out before it creates a new instance. The keys rely on Unity naming
 * clones "<prefab name>(Clone)": Despawn files an object under its current name, and Spawn looks
 * it up by the prefab name plus that suffix, so renaming a spawned object breaks the match.
 */
using System.Collections.Generic;
using UnityEngine;

using H.Games.BendyRoad.Utilities;

namespace H.Games.BendyRoad.Pool
{
	public class ObjectPool : BendyRoadSingleton<ObjectPool>
	{
		private readonly Dictionary<string, Queue<GameObject>> despawnedObjects = new Dictionary<string, Queue<GameObject>>();

		private const string PREFABS_NAME_PATTERN = "{0}(Clone)";

		public T Spawn<T>(GameObject prefab) where T : UnityEngine.Object
		{
			GameObject obj;

			var key = GetPrefabKey(prefab);

			if (despawnedObjects.ContainsKey(key) && despawnedObjects[key].Count > 0)
			{
				obj = despawnedObjects[key].Dequeue();
			}
			else
			{
				// New instances are parented under the pool, and Unity gives them the (Clone)
				// suffix that the key expects.
				obj = Instantiate(prefab, transform);
			}
			
			obj.SetActive(true);

			// IPoolObject components found on the object and its active children get Refresh on
			// every spawn, whether the object is new or reused.
			IPoolObject[] poolObjects = obj.GetComponentsInChildren<IPoolObject>();
			foreach (var poolObject in poolObjects)
			{
				poolObject.Refresh();
			}

			// A request for GameObject returns the object itself, because GetComponent cannot
			// fetch a GameObject.
			if (typeof(T) == typeof(GameObject))
            {
				return obj as T;
            }

			var component = obj.GetComponent<T>();

			if (component == null)
	        {
				Debug.LogError($"Can't find component in target object!");
	        }

			return component;
		}

		public GameObject Spawn(GameObject prefab) => Spawn<GameObject>(prefab);

		public void Despawn(GameObject target)
		{
			var key = target.name;

			if (!despawnedObjects.ContainsKey(key))
			{
				despawnedObjects.Add(key, new Queue<GameObject>());
			}
			
			despawnedObjects[key].Enqueue(target);
			target.SetActive(false);
		}

		private string GetPrefabKey(GameObject prefab)
		{
			return string.Format(PREFABS_NAME_PATTERN, prefab.name);
		}
	}
}
