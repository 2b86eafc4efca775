/*
 * Two GameObject helpers: one destroys every child of a transform, at once or at frame end, and
 * one returns a component, adding it when absent.
 */
using UnityEngine;

public static class GameObjectUtils
{
    public static void DestroyAllChildren(Transform root, bool immediate)
    {
        // Walking backwards means immediate destruction, which shrinks childCount at once, skips
        // no child.
        for (int i = root.childCount - 1; i >= 0; i--)
        {
            GameObject child = root.GetChild(i).gameObject;
            if (immediate)
            {
                Object.DestroyImmediate(child);
            }
            else
            {
                Object.Destroy(child);
            }
        }
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
