/*
 * A dictionary of inner dictionaries, addressed by two keys; the indexer creates inner
 * dictionaries on demand.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public MultiKeyDictionary() { }
    /// <summary>
    /// Reading a missing outer key adds an empty inner dictionary and changes Count; the two-key
    /// ContainsKey tests without adding.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> ret;
            TryGetValue(key, out ret);
            return ret;
        }
    }
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> value;
        TryGetValue(key1, out value);
        if (value == null)
            return false;
        return value.ContainsKey(key2);
    }
}
