/*
 * Fills the ranking slots from the list sorted by ascending rank. Slot i shows display rank i + 1,
 * so the server list needs at least as many entries as there are slots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using NetworkModel;

public class PerforMatchRankPanel : PerforMatchTopBase
{
    [SerializeField]
    private PerforMatchEntryTeamInfo[] rankInfos;

    [SerializeField]
    private ImageString[] points;

    public override void Initialize(TaskQueue task, ResTeamBattleMain res)
    {
        var rankList = res.teamBattleTop.teamBattleRankingList.OrderBy(d => d.rank).ToArray();
        for (int i = 0; i < rankInfos.Length; ++i)
        {
            rankInfos[i].Initialize(task, i + 1, rankList[i].team);

            points[i].Initialize(ImageString.Type.LiveStageScoreBlue);
            points[i].SetText(rankList[i].point);
        }
    }
}
