/*
 * Groups a flat list of child items into parent rows of childNodeNum items each, padding the last
 * row with empty children, so a list with one row per node can show a grid. Selection checks and
 * CheckAll are redone over the non-empty children rather than over the rows. The base change
 * events use these overrides, so they report child selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Donuts;

public abstract class IconListManagerBase<ParentData, GenericScrollList, ChildData>
    : ListManagerBase<ParentData, GenericScrollList>
        where ParentData : IListData, IIconListParentData<ChildData>
        where GenericScrollList : ScrollListBase<ParentData>
        where ChildData : IIconListChildData
{
    // プレハブに紐付けられたコンポーネントで使用するフィールドは、SerializeFieldを付けてゲッター経由で値をセットする
    [SerializeField, Header("子ノードインスタンスの数")]
    protected int childNodeNum;

    /// <summary>
    /// 空リスト生成
    /// </summary>
    /// <returns></returns>
    public abstract ChildData CreateEmptyChildData();

    /// <summary>
    /// childListからparentDataを生成
    /// </summary>
    /// <param name="childList"></param>
    /// <returns></returns>
    public abstract ParentData CreateParentData(List<ChildData> childList);

    protected IconListManagerBase()
    {
    }

    public virtual void MakeList(List<ChildData> data, Action callback = null)
    {
        // This resolves to the base overload that takes parent rows, with position fixed at 0,0
        // and the size left at its defaults.
        listDatas = getParentChildList(data);
        this.MakeList(listDatas, callback, 0f, 0f);
    }

    public virtual void Reload(List<ChildData> data = null, Action callback = null, bool animationFlg = true)
    {
        // A null argument keeps the current rows without regrouping them.
        listDatas = null == data ? listDatas : this.getParentChildList(data);
        base.Reload(listDatas, callback, animationFlg);
    }

    /// <summary>
    /// 現在選択されているリストのデータ全てを取得する
    /// </summary>
    /// <returns></returns>
    public List<ChildData> GetSelectedChildData()
    {
        return this.GetAllChildData().Where(d => d.IsSelected).ToList();
    }

    public List<ChildData> GetAllChildData()
    {
        var allChildDataList = new List<ChildData>();
        foreach (var d in listDatas)
        {
            IIconListParentData<ChildData> parentData = d;
            // Empty padding children are skipped, so every count and selection check sees only
            // real items.
            allChildDataList.AddRange(parentData.ChildListData.Where(d2 => !d2.IsEmpty));
        }

        return allChildDataList;
    }

    /// <summary>
    /// リスト内で選択状況になっている物があるかを確認（子データベースで確認）
    /// </summary>
    /// <returns></returns>
    public override bool IsSelected()
    {
        return this.GetSelectedChildData().Any();
    }

    /// <summary>
    /// リストのすべてのデータが選択されているかを確認（子データベースで確認）
    /// </summary>
    /// <returns></returns>
    public override bool IsAllSelected()
    {
        // When there are no real children, All returns true, whereas the base IsAllSelected
        // returns false for an empty list.
        return this.GetAllChildData().All(data => data.IsSelected);
    }

    public void CheckAll(int max = int.MaxValue, Func<ChildData, bool> condition = null, Action<ChildData> selectAction = null)
    {
        if (null == condition)
        {
            condition = (d) => { return !d.IsSelected; };
        }
        if (null == selectAction)
        {
            selectAction = (d) => { d.IsSelected = true; };
        }

        // The limit is reduced by the base GetSelectedData count, which is taken over parent rows.
        // For example, max 5 with 2 selected rows leaves at most 3 children to change, and a
        // result of zero or less makes Take yield nothing.
        max -= this.GetSelectedData().Count;
        foreach (var data in this.GetAllChildData().Where(condition).Take(max))
        {
            selectAction(data);
        }

        updateDisplay();
    }

    protected List<ParentData> getParentChildList(List<ChildData> listData)
    {
        var dataWithEmpty = new List<ChildData>();

        dataWithEmpty.AddRange(listData);
        // childNodeNum must be positive, because zero makes the modulo throw. Example: 7 items
        // with childNodeNum 3 get 2 empties, giving 9 items and 3 rows, while 0 items give 0 rows.
        while (dataWithEmpty.Count % this.childNodeNum != 0)
        {
            // 不足分を空データで埋める
            dataWithEmpty.Add(this.CreateEmptyChildData());
        }

        return getParentListData(dataWithEmpty);
    }

    private List<ParentData> getParentListData(List<ChildData> dataWithEmpty)
    {
        var parentListData = new List<ParentData> { };
        // i advances only in the inner loop; the padding makes the count a multiple of
        // childNodeNum, so the index never passes the end.
        for (var i = 0; i < dataWithEmpty.Count; /* empty */)
        {
            var childList = new List<ChildData>();
            for (var n = 0; n < this.childNodeNum; ++n)
            {
                childList.Add(dataWithEmpty[i]);
                ++i;
            }

            parentListData.Add(this.CreateParentData(childList));
        }

        return parentListData;
    }
}
