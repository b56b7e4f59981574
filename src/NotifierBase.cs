/*
 * Manages notification nodes stacked at the top right. nodeList holds the visible nodes from
 * oldest to newest, and unusedNodes holds the pooled ones. setDataToNode shows a pooled node, or
 * hides the oldest when none is free. Every show or hide eases the nodes into their slots and runs
 * the delete timer on the oldest node only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面右上から出たり引っ込んだりするやつ
/// </summary>
/// <typeparam name="T"></typeparam>
public class NotifierBase<T> : MonoBehaviour where T : NotifierNodeBase
{
    private const float MoveTime = 0.3f;

    [SerializeField] protected List<T> nodeList;
    [SerializeField] protected float[] nodeLocalPositionY;

    private IEnumerator moveCoroutine;

    protected Stack<T> unusedNodes = new Stack<T>();
    protected TaskQueue waitingCard = new TaskQueue();

    protected event Action onLoadData;

    public virtual void Initialize()
    {
        // Node events drive the layout: a node that finishes hiding returns to the pool and leaves
        // nodeList.
        nodeList.ForEach(n =>
        {
            n.Initialize();
            n.OnShow += node => updateNodesPosition();
            n.OnHide += node =>
            {
                var node_ = node as T;
                unusedNodes.Push(node_);

                for (int i = 0; i < nodeList.Count; i++)
                {
                    if (nodeList[i] != node_) continue;

                    nodeList.RemoveAt(i);
                }

                updateNodesPosition();
            };
        });

        foreach (var node in nodeList)
        {
            unusedNodes.Push(node);
        }
        nodeList.Clear();
    }

    protected void setDataToNode(Action reload)
    {
        if (unusedNodes.Count > 0)
        {
            var node = unusedNodes.Pop();
            nodeList.Add(node);
            // Subscribers fill the new node, which is now last in nodeList; the handlers are
            // cleared afterwards, so each runs only once.
            if (onLoadData != null) onLoadData();
            node.Show();
        }
        else
        {
            // 一番古いものを隠す
            var oldNode = nodeList[0];
            // reload runs after the oldest node has hidden and been pooled, so the caller can call
            // again and get a free node.
            oldNode.Hide(reload);
        }
        onLoadData = null;

        updateNodesPosition();
    }

    /// <summary>
    /// 全てのタイマーを止める
    /// </summary>
    public void StopAllDeleteTimer()
    {
        nodeList.ForEach(n => n.StopDeleteTimer());
    }

    /// <summary>
    /// 最前面のタイマーを開始する
    /// </summary>
    public void StartForerunnerDeleteTimer()
    {
        if (nodeList.Count > 0)
        {
            var node = nodeList[0];
            node.StartDeleteTimer();
        }
    }

    private void updateNodesPosition()
    {
        if (moveCoroutine != null) StopCoroutine(moveCoroutine);

        foreach (var node in nodeList)
        {
            // The newest node gets slot 0 and the oldest the highest slot. With three nodes, index
            // 0 goes to nodeLocalPositionY[2] and index 2 to [0], so that array needs one entry
            // per node.
            var nodeCnt = nodeList.Count - nodeList.IndexOf(node) - 1;
            moveCoroutine = moveNode(node, nodeCnt);
            StartCoroutine(moveCoroutine);
        }

        StopAllDeleteTimer();
        StartForerunnerDeleteTimer();
    }

    private IEnumerator moveNode(T node, int nodeCnt)
    {
        yield return StartCoroutine(GameUtility.Easing(MoveTime, v =>
        {
            node.transform.SetLocalPositionY(
                Mathf.Lerp(node.transform.localPosition.y, nodeLocalPositionY[nodeCnt], v));
        }));
    }
}
