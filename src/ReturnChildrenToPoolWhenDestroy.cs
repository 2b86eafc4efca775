using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on an object that pooled children were lent to. When the object is destroyed, the children
/// still below it, at any depth, go back under their pool owners instead of being destroyed with it.
/// </summary>
public class ReturnChildrenToPoolWhenDestroy : MonoBehaviour
{
    private readonly List<KeyValuePair<GameObject, GameObject>> _children = new List<KeyValuePair<GameObject, GameObject>>();

    /// <summary>
    /// Call right after parenting the child; the wrapper goes on its current parent.
    /// </summary>
    public static void Wrap(GameObject child, GameObject poolOwner)
    {
        Transform parent = child.transform.parent;
        if (parent == null)
        {
            return;
        }
        parent.gameObject.GetOrAddComponent<ReturnChildrenToPoolWhenDestroy>().Add(child, poolOwner);
    }

    private void Add(GameObject child, GameObject poolOwner)
    {
        // Children that have moved on since are forgotten, so the list stays short on objects that
        // live long.
        _children.RemoveAll(a => a.Key == null || a.Key == child || !a.Key.transform.IsChildOf(transform));
        _children.Add(new KeyValuePair<GameObject, GameObject>(child, poolOwner));
    }

    private void OnDestroy()
    {
        foreach (var entry in _children)
        {
            GameObject child = entry.Key;
            GameObject owner = entry.Value;
            if (child != null && owner != null && child.transform.IsChildOf(transform))
            {
                child.transform.SetParent(owner.transform, true);
            }
        }
        _children.Clear();
    }
}
