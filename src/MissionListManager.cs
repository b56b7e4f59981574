/*
 * Manages tabbed mission lists: it raises a tab's notification when a mission is achieved but
 * unclaimed, and it re-sorts the lists after rewards are claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts;
using NetworkModel;
using UnityEngine;

public class MissionListManager : TabListManagerBase<MissionListData, MissionScrollList>
{
    #region 公開メソッド

    //報酬を受け取ってない報酬があるかチェックして通知を送る
    public void CheckNotify(TabListMenuNode node)
    {
        node.UpdateNotify(this.dataList[node.Index]
            .Any(d => d.Mission.achieved && !d.Mission.rewardReceived));
    }

    public void UpdateListDatas(List<long> ids)
    {
        // Only missions whose ids were claimed are marked as received.
        this.listDatas.Where(m => ids.Contains(m.Mission.userMissionId)).ForEach(m => m.Mission.UpdateRewardReceived(true));
        // OrderBy on a bool puts false first and keeps the existing order inside each group, so
        // unclaimed missions stay on top.
        this.listDatas = this.listDatas.OrderBy(m => m.Mission.rewardReceived).ToList();
        for (int i = 0; i < this.dataList.Count; i++)
        {
            this.UpdateData(i, this.dataList[i].OrderBy(m => m.Mission.rewardReceived).ToList());
        }
        this.Reload();
    }

    #endregion
}
