/*
 * A Dictionary whose indexer, on a read of a missing key, inserts a new TValue and returns it
 * instead of throwing.
 */
using System.Collections.Generic;

public class AutoInitializeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    where TValue : new() {

    /// <summary>
    /// Declared with new, so it applies only through this type; code holding a plain Dictionary
    /// reference gets the base indexer, which throws for missing keys.
    /// </summary>
    public new TValue this[TKey key] {
        get {
            if (!ContainsKey(key)) Add(key, new TValue());
            return base[key];
        }
        set {
            base[key] = value;
        }
    }
}
