using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of copies of a prefab: Pop hands out a copy, Push takes it back.
/// </summary>
public class ObjectPoolRoot : MonoBehaviour
{
    public GameObject prefab;

    private readonly Stack<ObjectFromPool> pool = new Stack<ObjectFromPool>();

    /// <summary>
    /// Takes a pooled copy, or makes a new one, and places it at the given position.
    /// </summary>
    public ObjectFromPool Pop(Vector3 position)
    {
        ObjectFromPool obj;
        if (pool.Count > 0)
        {
            obj = pool.Pop();
        }
        else
        {
            obj = Instantiate(prefab, transform).GetComponent<ObjectFromPool>();
            // Pools are looked up by name, so the copy keeps the prefab's name.
            obj.name = prefab.name;
        }
        obj.inPool = false;
        obj.transform.position = position;
        obj.gameObject.SetActive(true);
        obj.OnCreateFromPool();
        obj.OnPop();
        return obj;
    }

    public void Push(ObjectFromPool obj)
    {
        obj.inPool = true;
        obj.OnReturnToPool();
        obj.OnPush();
        obj.gameObject.SetActive(false);
        pool.Push(obj);
    }
}
