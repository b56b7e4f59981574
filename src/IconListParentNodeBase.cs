/*
 * One scroll list row that holds a grid of child cells. It forwards ChangeData and UpdateData to
 * each child by index, and a tapped child routes pickup through the row's own data.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.GridLayoutGroup))]
public class IconListParentNodeBase<ParentData, GenericManager, GenericScroll, ParentNode, ChildData>
    : ListNodeBase<ParentData, GenericManager, GenericScroll>
    where ParentData : IListData, IIconListParentData<ChildData>
    where GenericManager : ListManagerBase<ParentData, GenericScroll>
    where GenericScroll : ScrollListBase<ParentData>
    where ParentNode : IconListParentNodeBase<ParentData, GenericManager, GenericScroll, ParentNode, ChildData>
    where ChildData : IIconListChildData
{
    private IconListChildNodeBase<ParentData, GenericManager, GenericScroll, ParentNode, ChildData>[] nodes;

    public IconListChildNodeBase<ParentData, GenericManager, GenericScroll, ParentNode, ChildData>[] Nodes
    {
        get
        {
            // Children are found once, including inactive ones, and cached, so cells added later
            // are not included.
            if (null == this.nodes)
            {
                this.nodes = this.GetComponentsInChildren<IconListChildNodeBase<ParentData, GenericManager, GenericScroll, ParentNode, ChildData>>(true);
            }

            return this.nodes;
        }
    }

    void Start()
    {
        // Tapping a row never toggles its own selection; selection is kept on the child data.
        this.IsSelectable = false;
        this.UpdateData();
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        base.ChangeData(dataId, iData);
        for (var i = 0; i < this.Nodes.Length; ++i)
        {
            // Child i gets ChildListData[i], so the row data needs at least as many children as
            // there are cells; this holds when childNodeNum matches the cell count.
            this.Nodes[i].ChangeData(this.Data.ChildListData[i]);
        }
    }

    public override void UpdateData()
    {
        base.UpdateData();

        if (null != this.Data)
        {
            for (var i = 0; i < this.Nodes.Length; ++i)
            {
                this.Nodes[i].UpdateData();
            }
        }
    }

    public void PickupChild()
    {
        // Clearing the flag first makes base Pickup take its first-tap branch, which releases
        // every pickup and marks this row, instead of the decide branch.
        this.Data.IsPickuped = false;
        base.Pickup();

        SoundManager.Instance.PlaySE(SE.ButtonTap);
    }
}
