/*
 * Keeps one lazily created, shared map from model name to Unity Material: Set stores the first
 * material given for a name, Get reads it back, and Clear empties the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticModelMaterial
{
    private static StaticModelMaterial instance;
    public static StaticModelMaterial Instance
    {
        get
        {
            // No lock, so creation assumes a single thread.
            if (instance == null)
            {
                instance = new StaticModelMaterial();
            }
            return instance;
        }
    }

    private Dictionary<string, Material> defaultMaterial = new Dictionary<string, Material>();

    private StaticModelMaterial()
    {
    }

    public Material Get(string modelName)
    {
        // Throws KeyNotFoundException for names never Set or since cleared.
        return defaultMaterial[modelName];
    }

    public void Set(string modleName, Material material)
    {
        // A repeated name is ignored, so the first material stays.
        if(!defaultMaterial.ContainsKey(modleName))
        {
            defaultMaterial.Add(modleName,material);
        }
    }

    public void Clear()
    {
        defaultMaterial.Clear();
    }
}
