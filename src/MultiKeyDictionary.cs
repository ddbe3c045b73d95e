/*
 * A dictionary of dictionaries. The new indexer creates an empty inner dictionary for an unknown
 * outer key, so dict[a][b] = c works without adding the outer key first.
 */
using UnityEngine;
using System.Collections.Generic;
//
//Dictionary 二级索引
//
public class MultiKeyDictionary<T1,T2,T3> : Dictionary<T1,Dictionary<T2,T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> dict;
            this.TryGetValue(key, out dict);
            return dict;
        }
    }
    /// <summary>
    /// Checks both levels without creating an inner dictionary; an unknown outer key gives false.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dict;
        this.TryGetValue(key1, out dict);
        if (dict == null) return false;
        return dict.ContainsKey(key2);
    }
}
