/*
 * Exposes the base list's node instances for GuestListManager to hand out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲストリストのスクロールリスト本体
/// </summary>
public class GuestScrollList : ScrollListBase<GuestListData>
{
    public List<ListNode> Nodes{ get { return nodeInstances; } }
}
