using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the instances of each prefab. Destroy deactivates an instance and parks it under the pool
/// root; Create hands back a deactivated instance of the same prefab, or a new one, active. Any
/// deactivated instance counts as free, however it was deactivated.
/// </summary>
public static class GameObjectPool
{
    // Free slots a prefab reports until its pool has grown past this; Create itself never refuses.
    private const int Capacity = 32;

    private static readonly Dictionary<GameObject, List<GameObject>> _instances = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> _prefabs = new Dictionary<GameObject, GameObject>();
    private static GameObject _root;

    /// <summary>
    /// A reused instance gets the prefab's position, rotation and scale back, as a new one would;
    /// the caller places it afterwards. A null prefab gives null.
    /// </summary>
    public static T Create<T>(T prefab) where T : Component
    {
        if (prefab == null)
        {
            return null;
        }
        List<GameObject> instances = GetInstances(prefab.gameObject);
        foreach (GameObject instance in instances)
        {
            if (!instance.activeSelf)
            {
                Transform prefabTransform = prefab.transform;
                instance.transform.SetParent(null, false);
                instance.transform.localPosition = prefabTransform.localPosition;
                instance.transform.localRotation = prefabTransform.localRotation;
                instance.transform.localScale = prefabTransform.localScale;
                instance.SetActive(true);
                return instance.GetComponent<T>();
            }
        }

        T created = Object.Instantiate(prefab);
        created.gameObject.SetActive(true);
        instances.Add(created.gameObject);
        _prefabs[created.gameObject] = prefab.gameObject;
        return created;
    }

    /// <summary>
    /// Null, destroyed and already freed objects are fine. An object the pool did not create is
    /// destroyed for real.
    /// </summary>
    public static void Destroy<T>(T obj) where T : Component
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj.gameObject;
        if (!_prefabs.ContainsKey(go))
        {
            Object.Destroy(go);
            return;
        }
        // Parked before it is switched off, so it gets its OnDisable even when this is called from
        // the OnDisable of the parent it was lent to.
        go.transform.SetParent(Root, false);
        go.SetActive(false);
    }

    /// <summary>
    /// The free instances, or the slots left below Capacity if more: a prefab never used has
    /// Capacity free.
    /// </summary>
    public static int GetFreeObjectNum<T>(T prefab) where T : Component
    {
        if (prefab == null)
        {
            return 0;
        }
        List<GameObject> instances = GetInstances(prefab.gameObject);
        int inUse = 0;
        foreach (GameObject instance in instances)
        {
            if (instance.activeSelf)
            {
                inUse++;
            }
        }
        return Mathf.Max(Capacity, instances.Count) - inUse;
    }

    /// <summary>
    /// Instances destroyed by other means (a parent destroyed, a new scene) are dropped here.
    /// </summary>
    private static List<GameObject> GetInstances(GameObject prefab)
    {
        List<GameObject> instances;
        if (!_instances.TryGetValue(prefab, out instances))
        {
            instances = new List<GameObject>();
            _instances.Add(prefab, instances);
        }
        for (int i = instances.Count - 1; i >= 0; i--)
        {
            if (instances[i] == null)
            {
                _prefabs.Remove(instances[i]);
                instances.RemoveAt(i);
            }
        }
        return instances;
    }

    /// <summary>
    /// Made on first use, and again after a new scene has destroyed it; then the pools of prefabs
    /// that went with the old scene are dropped too.
    /// </summary>
    private static Transform Root
    {
        get
        {
            if (_root == null)
            {
                _root = new GameObject("GameObjectPool");
                foreach (GameObject prefab in new List<GameObject>(_instances.Keys))
                {
                    if (prefab == null)
                    {
                        foreach (GameObject instance in _instances[prefab])
                        {
                            _prefabs.Remove(instance);
                        }
                        _instances.Remove(prefab);
                    }
                }
            }
            return _root.transform;
        }
    }
}
