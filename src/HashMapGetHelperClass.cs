using System.Collections.Generic;

static class HashMapGetHelperClass {

    /// <summary> Returns the dictionary value corresponding to the given key, or null of there is no such key,</summary>
    internal static TValue GetValueOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) {
        // When the key is absent, TryGetValue leaves the default of TValue, so value types yield
        // zero or false rather than null.
        TValue item;
        dictionary.TryGetValue(key, out item);
        return item;
    }
}
