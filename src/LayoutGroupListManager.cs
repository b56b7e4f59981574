/*
 * Keeps a growing pool of node copies under nodeBase's parent, where a layout group places them.
 * MakeList stores the data, hooks scrolling to onScroll, records the mask height from this
 * object's rect and calls reload. reload sizes the scroll content from the subclass's row count
 * and content size, and resets the scroll position. It then creates nodes, toggles the empty
 * message and rebinds nodes to data. Subclasses supply the row count, the content size and how
 * many nodes may exist.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class LayoutGroupListManager<Node, Data> : MonoBehaviour
       where Node : LayoutGroupListNode<Data>
{
    [SerializeField]
    protected ScrollRect scrollRect;

    [SerializeField]
    protected GameObject emptyMessage;

    [SerializeField]
    protected Node nodeBase;

    protected List<Data> datas;

    protected List<Node> nodes = new List<Node>();

    /// <summary>
    /// マスクの高さ
    /// </summary>
    public float MaskHeight { get; private set; }

    public virtual void MakeList(List<Data> data)
    {
        datas = data;
        scrollRect.onValueChanged.AddListener((_) =>
        {
            onScroll();
        });

        MaskHeight = GetComponent<RectTransform>().sizeDelta.y;
        reload();
    }

    protected virtual void reload()
    {
        var rowNum = getNumOfRow();
        var contentSize = getContentSize(rowNum);

        scrollRect.content.SetSizeDeltaY(contentSize);
        scrollRect.content.anchoredPosition = Vector2.zero;

        onScroll();
        if (emptyMessage != null)
        {
            emptyMessage.SetActive(datas.Count == 0);
        }

        // Nodes past the data count are hidden, not destroyed: with 3 mails and 5 nodes, nodes 3
        // and 4 go inactive.
        for (int i = 0; i < nodes.Count; i++)
        {
            if (i >= datas.Count)
            {
                nodes[i].gameObject.SetActive(false);
            }
            else
            {
                nodes[i].gameObject.SetActive(true);
                nodes[i].SetData(datas[i]);
            }
        }
    }

    /// <summary>
    /// データ数から行数の取得
    /// </summary>
    /// <returns></returns>
    protected abstract int getNumOfRow();

    /// <summary>
    /// スクロール時のコンテンツサイズ取得
    /// </summary>
    /// <param name="rowNum"></param>
    /// <returns></returns>
    protected abstract float getContentSize(int rowNum);

    /// <summary>
    /// スクロールべきノードの数取得
    /// </summary>
    /// <returns></returns>
    protected abstract int getNumOfCreatableNodes();

    private void onScroll()
    {
        var numOfCreatableNodes = getNumOfCreatableNodes();
        // Node i is bound to datas[i] when created, so getNumOfCreatableNodes must not exceed the
        // data count.
        while (nodes.Count < numOfCreatableNodes)
        {
            var copied = Instantiate(nodeBase);
            copied.SetData(datas[nodes.Count]);
            copied.gameObject.SetActive(true);
            copied.transform.SetParent(nodeBase.transform.parent);
            nodes.Add(copied);
        }
    }
}
