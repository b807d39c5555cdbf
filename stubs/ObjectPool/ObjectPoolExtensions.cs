// Stand-in for the ObjectPool helper (global ObjectPoolExtensions): pools of inactive copies of a
// prefab, reused with SetActive. CreatePool is done once per prefab (later calls do nothing). Spawn
// takes a pooled copy (a pool grows by Instantiate when empty; a prefab with no pool is simply
// instantiated) and places it as a fresh copy would be, or at the given position. Recycle puts a
// spawned copy back (inactive, at the scene root); an object no pool made is destroyed.
// Recycle<T>(component) recycles the component's object when the component is that object's own
// (its Transform, or its first T that the prefab also has); a component added later (an asteroid's
// extra CircleCollider2D or MegasplosiveSpawner) is destroyed instead, and its object stays.
// Pooled copies are plain scene objects: those a scene load destroys are skipped.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPoolExtensions
{
    static readonly Dictionary<GameObject, Stack<GameObject>> Pools = new Dictionary<GameObject, Stack<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> Prefabs = new Dictionary<GameObject, GameObject>();
    static readonly HashSet<GameObject> Live = new HashSet<GameObject>();

    static ObjectPoolExtensions() => EngineHost.Resetting += () =>
    {
        Pools.Clear();
        Prefabs.Clear();
        Live.Clear();
    };

    public static void CreatePool(this GameObject prefab, int initialSize)
    {
        if (Pools.ContainsKey(prefab)) return;
        var pool = Pools[prefab] = new Stack<GameObject>();
        for (int i = 0; i < initialSize; i++)
        {
            var obj = Object.Instantiate(prefab);
            obj.SetActive(false);
            Prefabs[obj] = prefab;
            pool.Push(obj);
        }
    }

    public static GameObject Spawn(this GameObject prefab) => prefab.Spawn(prefab.transform.position);

    public static GameObject Spawn(this GameObject prefab, Vector3 position)
    {
        if (!Pools.TryGetValue(prefab, out var pool)) return Object.Instantiate(prefab, position, prefab.transform.rotation);
        GameObject obj = null;
        while (obj == null && pool.Count > 0) obj = pool.Pop();
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, position, prefab.transform.rotation);
            Prefabs[obj] = prefab;
        }
        else
        {
            obj.transform.position = position;
            obj.transform.rotation = prefab.transform.rotation;
            obj.SetActive(true);
        }
        Live.Add(obj);
        return obj;
    }

    public static void Recycle(this GameObject obj)
    {
        if (Live.Remove(obj))
        {
            obj.SetActive(false);
            obj.transform.parent = null;
            Pools[Prefabs[obj]].Push(obj);
        }
        else if (!Prefabs.ContainsKey(obj))
            Object.Destroy(obj);
    }

    public static void Recycle<T>(this T component) where T : Component
    {
        var obj = component.gameObject;
        if (component is Transform || !Prefabs.TryGetValue(obj, out var prefab)
            || prefab.GetComponent<T>() != null && obj.GetComponent<T>() == component)
            obj.Recycle();
        else
            Object.Destroy(component);
    }

    public static void DestroyAll(this GameObject prefab)
    {
        Live.RemoveWhere(o => o == null);
        foreach (var obj in Live.Where(o => Prefabs[o] == prefab).ToList())
            obj.Recycle();
        if (!Pools.TryGetValue(prefab, out var pool)) return;
        foreach (var obj in pool)
            if (obj != null) Object.Destroy(obj);
        pool.Clear();
    }
}
