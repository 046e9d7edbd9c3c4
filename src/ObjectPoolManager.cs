/*
 * Keeps one ObjectPoolRoot per prefab name, each on a child GameObject of the manager, and creates
 * it the first time that prefab is asked for.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : SingletonMonoBehaviour<ObjectPoolManager> {

	private Dictionary<string, ObjectPoolRoot> poolRoots = new Dictionary<string, ObjectPoolRoot>();

	public ObjectPoolRoot PoolForObject (ObjectFromPool prefab) {
		ObjectPoolRoot root = FindPool(prefab);
		
		if(root == null) {
			GameObject go = new GameObject();
			go.name = prefab.name;
			go.transform.position = Vector3.zero;
			go.transform.parent = transform;
			root = go.AddComponent<ObjectPoolRoot>();
            
            root.prefab = prefab.gameObject;
            
            
			// Pools are keyed by name alone, so different prefabs sharing a name share one pool.
			poolRoots.Add(prefab.name, root);
		}
		
		return root;
	}
	
	private ObjectPoolRoot FindPool (Object prefab) {
		ObjectPoolRoot root = null;
		
		poolRoots.TryGetValue(prefab.name, out root);

		return root;
	}
}
