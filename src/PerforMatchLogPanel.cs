/*
 * Builds the attack log list in a queued step and hands task.Next to MakeList so the queue
 * continues once the list is built. A null log array enqueues nothing.
 */
using System.Linq;
using UnityEngine;
using Donuts;
using NetworkModel;

public class PerforMatchLogPanel : PerforMatchTopBase
{
    [SerializeField]
    private AttackLogListManager listManager;

    public override void Initialize(TaskQueue task, ResTeamBattleMain res)
    {
        if (res.teamBattleTop.teamBattleAttackLogList != null)
        {
            task.Enqueue(() =>
            {
                var attackLogList = res.teamBattleTop.teamBattleAttackLogList
                    .Select(p => new AttackLogListData(p))
                    .ToList();
                listManager.MakeList(attackLogList, task.Next);
            });
        }
    }
}
