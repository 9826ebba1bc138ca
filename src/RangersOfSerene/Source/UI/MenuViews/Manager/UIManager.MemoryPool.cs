/*
 * Pools UI instances by the prefab they came from: InstantiateObject reuses the last released
 * instance of that prefab, reparented and reactivated, or makes a new one and records its prefab.
 * Release deactivates a known instance into its prefab's list.
 */
using System.Collections.Generic;
using UnityEngine;

// UI objects made from prefabs (grid squares, stat displays), kept when released so that later ones reuse them.
public partial class UIManager
{
	public class UIMemoryPool
	{
		public Dictionary<Component, Component> _prefabOf = new Dictionary<Component, Component>();
		public Dictionary<Component, List<Component>> _released = new Dictionary<Component, List<Component>>();

		public T InstantiateObject<T>(T inPrefab, Transform inParent) where T : Component
		{
			if (_released.TryGetValue(inPrefab, out List<Component> released) && released.Count > 0)
			{
				// Taken from the list's end; a reused instance keeps its prefab record, so it can
				// be released again.
				T reused = (T)released[released.Count - 1];
				released.RemoveAt(released.Count - 1);
				reused.transform.SetParent(inParent, false);
				reused.gameObject.SetActive(true);
				return reused;
			}
			T made = Object.Instantiate(inPrefab, inParent);
			_prefabOf[made] = inPrefab;
			return made;
		}

		public void Release(Component inInstance)
		{
			// An instance not made by this pool has no prefab entry and is destroyed instead of
			// pooled.
			if (!_prefabOf.TryGetValue(inInstance, out Component prefab))
			{
				Object.Destroy(inInstance.gameObject);
				return;
			}
			inInstance.gameObject.SetActive(false);
			if (!_released.TryGetValue(prefab, out List<Component> released))
				_released[prefab] = released = new List<Component>();
			released.Add(inInstance);
		}
	}

	public UIMemoryPool _memoryPool = new UIMemoryPool();
	public UIMemoryPool MemoryPool => _memoryPool;
}
