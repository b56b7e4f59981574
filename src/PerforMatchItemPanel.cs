/*
 * Fills the item panel in a queued step that maps each user item's master data to a list entry.
 * task.Next is handed to MakeList so the queue advances only after the list is built.
 */
using NetworkModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;

public class PerforMatchItemPanel : PerforMatchTopBase
{
    [SerializeField]
    private TeamBattleItemListManager listManager;

    public override void Initialize(TaskQueue task, ResTeamBattleMain res)
    {
        task.Enqueue(() =>
        {
            var items = res.teamBattleUserStatus.userItemList
                .Select(c => ItemListData.Create<PerforMatchItemListData>(c.Master))
                .ToList();
            listManager.MakeList(items, task.Next);
        });
    }
}
