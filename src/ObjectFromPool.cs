/*
 * Base class for pooled objects. It caches its transform, the pool manager and its own pool root
 * on first use, and ReturnToPool pushes it back unless inPool is set. Subclasses override the
 * empty hooks.
 */
using UnityEngine;

public class ObjectFromPool : MonoBehaviour {

	public bool inPool { get; set; }

	Transform cachedTransform;
	public Transform CachedTransform {
		get {
			if(cachedTransform == null) {
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	ObjectPoolRoot poolReference;
	ObjectPoolRoot PoolReference {
		get {
			if(poolReference == null) {
				// If no pool is registered under this object's name, the manager creates one with
				// this object as its prefab.
				poolReference = CachedPoolManager.PoolForObject(this);
			}
			return poolReference;
		}
	}

	ObjectPoolManager cachedPoolManager;
	ObjectPoolManager CachedPoolManager {
		get {
			if(cachedPoolManager == null) {
				cachedPoolManager = SingletonMonoBehaviour<ObjectPoolManager>.Instance;
			}
			return cachedPoolManager;
		}
	}

	public virtual void OnCreateFromPool () {

	}

	public virtual void OnReturnToPool () {

	}

	public virtual void OnPop () {

	}

	public virtual void OnPush () {

	}

	public void ReturnToPool () {
		if(PoolReference != null) {
			if(!inPool) {
				PoolReference.Push(this);
			}
		}
	}
}
