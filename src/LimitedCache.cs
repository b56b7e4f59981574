/*
 * Limits the base cache to recently requested keys. Each Get moves its key to the end of callLog.
 * Once more than three keys are tracked, the oldest are evicted until two remain, and unused
 * assets are unloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LimitedCache : Cache
{
    private const int LimitSize = 3;
    private const int ReduceSize = 2;

    private ArrayList callLog = new ArrayList();

    public LimitedCache(MonoBehaviour parent) : base(parent)
    {
    }

    public override bool Get<T>(object key, System.Action<T> callback)
    {
        callLog.Remove(key);
        callLog.Add(key);

        if (callLog.Count > LimitSize)
        {
            // For example, keys A, B, C, then D make four, so A and B are dropped from both lists.
            // The current key is last and is never evicted.
            while (callLog.Count > ReduceSize)
            {
                var oldKey = callLog[0];
                callLog.RemoveAt(0);
                cache.Remove(oldKey);
            }
            Resources.UnloadUnusedAssets();
        }

        return base.Get<T>(key, callback);
    }
}
