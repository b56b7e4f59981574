/*
 * Base for one icon cell inside a grid parent row. It finds its parent row on Awake and offers
 * empty ChangeData and UpdateData hooks, which the parent calls for each cell.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.LayoutElement))]
public class IconListChildNodeBase<ParentData, ListManager, ScrollList, ParentNode, ChildListData>
    : MonoBehaviour
    where ParentData : IListData, IIconListParentData<ChildListData>
    where ListManager : ListManagerBase<ParentData, ScrollList>
    where ScrollList : ScrollListBase<ParentData>
    where ParentNode : IconListParentNodeBase<ParentData, ListManager, ScrollList, ParentNode, ChildListData>
    where ChildListData : IIconListChildData
{
    protected ParentNode parent;
    protected ChildListData data;

    public bool IsSelectable { get; set; }

    void Awake()
    {
        // GetComponentInParent checks this object first and then its ancestors, and parent stays
        // null when no ParentNode is found.
        this.parent = this.GetComponentInParent<ParentNode>();
    }

    public virtual void ChangeData(IListData iData) { }

    public virtual void UpdateData() { }
}
