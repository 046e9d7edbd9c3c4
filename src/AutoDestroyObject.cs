/*
 * Each time the object is enabled, a coroutine waits lifeTime seconds and then returns it to its
 * pool.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyObject : ObjectFromPool {
    [SerializeField] private float lifeTime;

    void OnEnable() {
        StartCoroutine("MoveToPool");
    }

    IEnumerator MoveToPool() {
        yield return new WaitForSeconds(lifeTime);
        ReturnToPool();
    }
}
