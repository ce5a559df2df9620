/*
 * Two-level dictionary: indexing by the first key returns the inner dictionary, creating and
 * storing an empty one when the key is missing, and ContainsKey(key1, key2) returns false instead
 * of throwing when the outer key is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            Dictionary<T2, T3> returnValue;
            if (!ContainsKey(key))
            {
                base.Add(key, new Dictionary<T2, T3>());
            }
            base.TryGetValue(key, out returnValue);
            return returnValue;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> subDict;
        base.TryGetValue(key1, out subDict);

        if (subDict == null) return false;

        return subDict.ContainsKey(key2);
    }
}
