/*
 * Row data for one collection set, built from the user's set record together with the set and item
 * master entries for that set id. A null record produces a placeholder row with id 0 and count 0.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using System.Collections.Generic;
public class CollectSetListData : IListData
{
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public long CollectionSetId { get; private set; }
    public long CollectionSetCompCount { get; private set; }
    public NetworkModel.UserCollectionItem[] UserCollectionItems { get; private set; }
    public CollectionSetMaster CollectionSetMaster { get; private set; }
    public List<CollectionItemMaster> CollectionItemMasterList { get; private set; }

    public CollectSetListData(NetworkModel.UserCollectionSet collectSetData)
    {
        IsSelected = false;
        IsPickuped = false;
        if (collectSetData != null)
        {
            CollectionSetId = collectSetData.collectionSetId;
            CollectionSetCompCount = collectSetData.completeCount;
            UserCollectionItems = collectSetData.userCollectionItemList;
            CollectionSetMaster = CollectionSetMaster.GetByPK(CollectionSetId);
            // The item master is looked up by the set id. Its list length is the row's total item
            // count.
            CollectionItemMasterList = CollectionItemMaster.GetByPK(CollectionSetId).CollectionItemMasterList;
        }
        else
        {
            //対戦相手を選んでいない時に使う
            CollectionSetId = 0;
            // Id 0 marks the placeholder. Its masters, item lists and user items stay null, so
            // readers must check the id before using them.
            CollectionSetCompCount = 0;
        }
    }
}
