/*
 * Holds guest list records and exposes the scroll list's node instances. Each guest record caches
 * card masters for its group leaders, so nodes can draw the leader icons without further lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 全体マネージャー
public class GuestListManager : ListManagerBase<GuestListData, GuestScrollList>
{
    public List<ListNode> Nodes{ get { return scrollList.Nodes; } }
}

// データ -------------
public class GuestListData : IListData
{
    public GuestListData(ChartType chartType, NetworkModel.Guest data)
    {
        ChartType = chartType;
        Data = data;
        // Looks up one CardMaster for each group leader id, in list order; GuestListNode reads
        // this array by icon slot.
        Masters = data.groupLeaderList.Select(d => CardMaster.GetByPK(d)).ToArray();
    }

    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public ChartType ChartType { get; private set; }
    public NetworkModel.Guest Data { get; private set; }
    public CardMaster[] Masters { get; private set; }
}
