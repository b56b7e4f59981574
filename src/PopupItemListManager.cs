/*
 * Popup item list whose nodes call OnSelect from their use button; UpdateItemList pushes the
 * current data to the scroll list again.
 */
using System;
using System.Collections.Generic;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

public class PopupItemListManager : ListManagerBase<ItemListData, PopupItemScrollList>
{
    public Action<ItemListData> OnSelect;

    public void MakeList(List<ItemListData> data, Action<ItemListData> onSelect)
    {
        this.OnSelect = onSelect;
        base.MakeList(data);
    }

    public void UpdateItemList()
    {
        this.scrollList.SetNewData(this.listDatas);
    }
}
