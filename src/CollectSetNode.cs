/*
 * Shows one collection-set row. The placeholder row hides the completion frame and shows a
 * no-selection message. A real set shows its name, its completion count, and owned items over
 * total items.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class CollectSetNode : ListNodeBase<CollectSetListData, CollectSetListManager, CollectSetScrollList>
{
    [SerializeField]
    Image compFrame;
    [SerializeField]
    Text setName;
    [SerializeField]
    Text compCount;
    [SerializeField]
    Text compPercent;
    /// <summary>
    /// Total and owned item counts, recomputed on each ChangeData for a real set.
    /// </summary>
    int maxNum;
    int curNum;
    void Start()
    {
        IsSelectable = true;
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (CollectSetListData)iData;
        if (Data.CollectionSetId == 0)
        {
            compFrame.gameObject.SetActive(false);
            setName.text = MessageManager.GetMessage(MessageID.UserBattleNoCollectSetSelect);
        }
        else
        {
            compFrame.gameObject.SetActive(true);
            setName.text = Data.CollectionSetMaster.CollectionSetName;
            compCount.text = Data.CollectionSetCompCount.ToString();
            // 全アイテムの数は CollectionItemMasterのレコード数になる
            maxNum = Data.CollectionItemMasterList.Count;
            // 現在アイテムを持っているか調べる
            List<NetworkModel.UserCollectionItem> ownedItemList = 
                Data.UserCollectionItems.Where(c => c.retentionNum != 0).Select(c => c).ToList();
            // An item counts as owned when retentionNum is not zero. For example, retentions 2, 0
            // and 1 against 5 master records display as "2/5".
            curNum = ownedItemList.Count;
            compPercent.text = curNum + "/" + maxNum;
        }
        base.ChangeData(dataId, iData);
    }
}
