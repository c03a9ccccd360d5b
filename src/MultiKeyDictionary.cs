/*
 * Two-level dictionary whose outer indexer creates an empty inner dictionary on first read, so
 * callers can write map[k1][k2] = innerDictionary without checking k1.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
    /// <summary>
    /// 新增一个带有两个Key的字典，如果不包含Key1则新建Key1并附带一个空的List<Key2,Value>
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public new Dictionary<T2, T3> this[T1 key] {
        get {
            if (!this.ContainsKey(key)) {
                this.Add(key, new Dictionary<T2, T3>());
            }
            Dictionary<T2, T3> innerDictionary;
            TryGetValue(key, out innerDictionary);

            return innerDictionary;
        }
    }
    /// <summary>
    /// 这个字典是否包含key1及其下的key2
    /// </summary>
    /// <param name="key1"></param>
    /// <param name="key2"></param>
    /// <returns></returns>

    public bool ContainsKey(T1 key1, T2 key2) {
        Dictionary<T2, T3> tmp;
        // TryGetValue leaves tmp null when key1 is absent, and a stored null inner dictionary also
        // yields false.
        TryGetValue(key1, out tmp);
        if (tmp == null) {
            return false;
        }
        return tmp.ContainsKey(key2);
    }
}
