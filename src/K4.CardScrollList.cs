/*
 * Scroll list that backs the horizontal card list. It keeps the index of the picked-up card and
 * sizes its content to fit every card. It also moves the pickup between nodes. OnPickupChanged
 * stores the pickup index and asks each node to shift, or picks up the first node when no row is
 * picked up. SetNewData rebinds the existing nodes to new data in place and blocks input for one
 * frame while the list settles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardScrollList : ScrollListBase<CardListData>
{
	private const float ViewMargin = 20f;

	public int PickupId { get; private set; }         //ピックアップしている番号

	protected override void setViewSize()
	{
		Vector2 sizeDelta = RectTrans.sizeDelta;
		// Content width is one node per data item plus a 20 margin: 10 nodes of scale 100 give
		// 1020.
		sizeDelta.x = NodeScale * MaxData + ViewMargin;
		RectTrans.sizeDelta = sizeDelta;
	}

	public void PickupAt(CardNode node, int pos)
	{
        // With one row or none there is no neighbour to pick up.
        if (listData.Count <= 1)
        {
            return;
        }
        
		int num = nodeInstances.IndexOf(node) + pos;
		// The index wraps around the node instances: node 0 with pos -1 among 5 nodes picks node
		// 4.
		num = (num + nodeInstances.Count) % nodeInstances.Count;

		nodeInstances[num].Pickup();
	}

	public void OnPickupChanged(int newId)
    {
        // -1 means no row is picked up, so the first node is picked up if it has data and is not
        // already picked up.
        if (newId == -1)
        {
            CardNode node = (CardNode)nodeInstances[0];
            if (node.Data != null && !node.Data.IsPickuped)
            {
                node.Pickup();
            }
        }
        else
        {
            // Every node then runs Move against the new index so that the nodes to the right shift
            // and the others go back into place.
            PickupId = newId;

            nodeInstances.ForEach(n =>
                {
                    CardNode node = (CardNode)n;
                    node.Move();
                });
        }
    }
    /// <summary>データのセットを変更してリストを更新</summary>
    /// <param name="data">新データ</param>
    public void SetNewData(List<CardListData> data)
    {
        // Input stays blocked until one frame after rebinding, so taps cannot hit nodes while they
        // are still moving.
        InputBlocker.Instance.Block();

        SetParams(data, true);

        nodeInstances.ForEach(n =>
            {
                // Nodes keep their DataId; a node whose index falls outside the new data is hidden
                // and not rebound.
                if(n.DataId >= 0 && n.DataId < data.Count)
                {
                    n.gameObject.SetActive(true);
                    n.ChangeData(n.DataId, data[n.DataId]);
                    ((CardNode)n).BackDefaultPosition();
                }
                else
                {
                    n.gameObject.SetActive(false);
                }
            });
        // Uses the pickup flag kept in the data, so the pickup survives the rebind, or the first
        // node is picked up when none is set.
        OnPickupChanged(data.FindIndex(d => d.IsPickuped));
        StartCoroutine(GameUtility.WaitFrame(() =>
            {
                InputBlocker.Instance.Release();
                checkScrollRect();
            },1));
    }
}
