// Plugin stand-in: ObjectPool and its Spawn/Recycle extensions (a pool per prefab, made on first Spawn; instances reused).
using System.Collections.Generic;
using UnityEngine;

public sealed class ObjectPool
{
    private static readonly Dictionary<GameObject, ObjectPool> pools =
        new Dictionary<GameObject, ObjectPool>(ReferenceEqualityComparer.Instance);
    // Every instance a pool made, spawned or waiting, and its pool.
    private static readonly Dictionary<GameObject, ObjectPool> owners =
        new Dictionary<GameObject, ObjectPool>(ReferenceEqualityComparer.Instance);
    private static readonly HashSet<GameObject> waiting = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

    private readonly GameObject prefab;
    private readonly List<GameObject> free = new List<GameObject>();

    private ObjectPool(GameObject prefab)
    {
        this.prefab = prefab;
    }

    // Reuses a recycled instance of the prefab or makes one, places it, activates it and sends it OnSpawned(pool).
    // parent null with placed false: where the prefab itself stands; placed: world position and rotation.
    internal static GameObject Spawn(GameObject prefab, Transform parent, bool placed, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            Debug.LogError("ObjectPool.Spawn: the prefab is missing");
            return null;
        }
        ObjectPool pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new ObjectPool(prefab);
            pools[prefab] = pool;
        }
        GameObject obj = null;
        while (obj == null && pool.free.Count > 0)
        {
            // An instance destroyed meanwhile (by a scene load, say) is dropped.
            obj = pool.free[pool.free.Count - 1];
            pool.free.RemoveAt(pool.free.Count - 1);
            waiting.Remove(obj);
            if (obj == null)
            {
                owners.Remove(obj);
            }
        }
        if (obj == null)
        {
            DropDestroyed();
            obj = (GameObject)Object.Instantiate(prefab);
            owners[obj] = pool;
        }
        Transform t = obj.transform;
        Transform p = prefab.transform;
        t.parent = parent;
        t.localScale = p.localScale;
        if (placed)
        {
            t.position = position;
            t.rotation = rotation;
        }
        else
        {
            t.localPosition = p.localPosition;
            t.localRotation = p.localRotation;
        }
        obj.SetActive(true);
        obj.SendMessage("OnSpawned", pool, SendMessageOptions.DontRequireReceiver);
        return obj;
    }

    // Sends OnRecycled(pool), deactivates the instance and keeps it for reuse. An object no pool made is destroyed;
    // recycling a waiting instance again does nothing.
    internal static void Recycle(GameObject obj)
    {
        if (obj == null || waiting.Contains(obj))
        {
            return;
        }
        ObjectPool pool;
        if (!owners.TryGetValue(obj, out pool))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SendMessage("OnRecycled", pool, SendMessageOptions.DontRequireReceiver);
        obj.SetActive(false);
        pool.free.Add(obj);
        waiting.Add(obj);
    }

    private static void DropDestroyed()
    {
        List<GameObject> dead = new List<GameObject>();
        foreach (GameObject o in owners.Keys)
        {
            if (o == null)
            {
                dead.Add(o);
            }
        }
        foreach (GameObject o in dead)
        {
            owners.Remove(o);
            waiting.Remove(o);
        }
        foreach (KeyValuePair<GameObject, ObjectPool> kv in new List<KeyValuePair<GameObject, ObjectPool>>(pools))
        {
            kv.Value.free.RemoveAll(o => o == null);
            if (kv.Key == null)
            {
                pools.Remove(kv.Key);
            }
        }
    }
}

public static class ObjectPoolExtensions
{
    // Stands where the prefab stands, with no parent.
    public static GameObject Spawn(this GameObject prefab)
    {
        return ObjectPool.Spawn(prefab, null, false, Vector3.zero, Quaternion.identity);
    }

    // Under parent, at the prefab's local position, rotation and scale.
    public static GameObject Spawn(this GameObject prefab, Transform parent)
    {
        return ObjectPool.Spawn(prefab, parent, false, Vector3.zero, Quaternion.identity);
    }

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return ObjectPool.Spawn(prefab, null, true, position, rotation);
    }

    public static void Recycle(this GameObject obj)
    {
        ObjectPool.Recycle(obj);
    }
}
