/*
 * Caches values by key and lets later requests for a key wait on the parent's coroutine until the
 * value arrives. On a miss, Get stores a placeholder and returns false. On a hit it returns true
 * and calls back once Set replaces the placeholder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cache
{
    private MonoBehaviour parent;
    protected Hashtable cache = new Hashtable();

    private const int WaitFlg = 324234;

    public Cache(MonoBehaviour parent)
    {
        this.parent = parent;
    }

    /// データセット.
    public void Set(object key, object value)
    {
        cache[key] = value;
    }

    /// データ取得.
    public virtual bool Get<T>(object key, System.Action<T> callback)
    {
        // A key still holding the placeholder also counts as a hit, so requests made while a value
        // is loading wait too.
        if(cache.Contains(key)) {
            // すでにキャッシュされているので待つ
            parent.StartCoroutine(waiting<T>(key, callback));
            return true;
        } else {
            // キャッシュ中の識別IDを仮に入れておく
            cache[key] = WaitFlg;
        }
        return false;
    }

    /// <summary>
    /// Checks once per frame while the placeholder remains. A null value also ends the wait.
    /// </summary>
    private IEnumerator waiting<T>(object key, System.Action<T> callback)
    {
        // 取得完了まで待つ
        while (cache[key] != null && cache[key].Equals(WaitFlg))
        {
            yield return null;
        }
        // 取得完了通知
        callback((T) cache[key]);
    }

    /// キャッシュクリア.
    public void ClearCache()
    {
        cache.Clear();
    }
}
