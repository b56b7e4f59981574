/*
 * Runs asynchronous loads one after another. Each Enqueue method wraps a ResourceManager request
 * in an action whose completion callback passes the result on and then calls Next, which dequeues
 * and runs the following action. Start begins the chain, and Next does nothing on an empty queue.
 * Enqueuing after the queue has drained does not resume it, so Start must be called again.
 */
using System;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;

/// <summary>
/// 処理が終わったら次のタスクを行うキューのアレ
/// </summary>
public class TaskQueue : Queue<Action>
{
    /// <summary>
    /// キューを開始
    /// </summary>
    public void Start()
    {
        Next();
    }

    /// <summary>
    /// 次のタスクを実行
    /// </summary>
    public void Next()
    {
        if (Count > 0)
        {
            Dequeue().Invoke();
        }
    }

    /// <summary>
    /// テキストをキューに追加
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callback"></param>
    public void EnqueueLoadText(string fileName, Action<string> callback)
    {
        Enqueue(delegate ()
        {
            // If the loader never invokes its callback, Next is never called and later tasks never
            // run.
            ResourceManager.Instance.LoadText(fileName, delegate (string tex)
            {
                // The caller's callback runs before Next, so tasks it enqueues join the same
                // chain. If it throws, Next is skipped and the chain stops.
                callback(tex);
                Next();
            });
        });
    }

    /// <summary>
    /// テクスチャをキューに追加
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callback"></param>
    public void EnqueueLoadTexture(string fileName, Action<Texture2D> callback)
    {
        Enqueue(delegate ()
        {
            ResourceManager.Instance.LoadTexture(fileName, delegate (Texture2D tex)
            {
                callback(tex);
                Next();
            }, 1);
        });
    }

    /// <summary>
    /// プレハップをインスタンス化してキューに追加
    /// </summary>
    /// <param name="prefabName"></param>
    /// <param name="callback"></param>
    public void EnqueueInstantiatePrefab(string prefabName, Action<GameObject> callback)
    {
        Enqueue(delegate ()
        {
            ResourceManager.Instance.InstantiatePrefab(prefabName, delegate (GameObject obj)
            {
                callback(obj);
                Next();
            });
        });
    }

    /// <summary>
    /// プレハップをインスタンス化してキューに追加
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callback"></param>
    public void EnqueueInstantiatePrefab<T>(string fileName, Action<T> callback) where T : MonoBehaviour
    {
        Enqueue(delegate ()
        {
            ResourceManager.Instance.InstantiatePrefab<T>(fileName, delegate (T obj)
            {
                callback(obj);
                Next();
            });
        });
    }

    /// <summary>
    /// Uses the same chaining as the other Enqueue methods, for assets returned as T by
    /// ResourceManager.LoadFromResources.
    /// </summary>
    public void EnqueueLoadFromResources<T>(string filePath, Action<T> callback) where T : UnityEngine.Object
    {
        Enqueue(delegate ()
        {
            ResourceManager.Instance.LoadFromResources(filePath, delegate (T obj)
            {
                callback(obj);
                Next();
            });
        });
    }
}
