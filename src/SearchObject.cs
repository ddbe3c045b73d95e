using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds descendants by name; FindChildByBuffer keeps what it found until ClearFindChildBuffer.
/// </summary>
public static class SearchObject
{
    static Dictionary<Transform, Dictionary<string, Transform>> buffer = new Dictionary<Transform, Dictionary<string, Transform>>();

    /// <summary>
    /// Depth-first search of the whole subtree, inactive objects included; null when nothing has the name.
    /// </summary>
    public static Transform FindChild(Transform root, string name)
    {
        foreach (Transform child in root)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// A name with '/' is a path below root, otherwise a name anywhere below it.
    /// </summary>
    public static Transform FindChildByBuffer(this Transform root, string nameOrPath)
    {
        if (!buffer.TryGetValue(root, out var found))
        {
            found = new Dictionary<string, Transform>();
            buffer[root] = found;
        }
        if (found.TryGetValue(nameOrPath, out var t) && t != null)
        {
            return t;
        }
        t = nameOrPath.Contains("/") ? root.Find(nameOrPath) : FindChild(root, nameOrPath);
        if (t != null)
        {
            found[nameOrPath] = t;
        }
        return t;
    }

    public static void ClearFindChildBuffer()
    {
        buffer.Clear();
    }
}
