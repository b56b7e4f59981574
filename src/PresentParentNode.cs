/// <summary>
/// Parent row node for presents: it sets its typed Data before the base binding runs and exposes
/// the list manager to its child cells.
/// </summary>
public class PresentParentNode : IconListParentNodeBase<PresentParentListData, PresentListManagerBase, PresentScrollList, PresentParentNode, PresentListData>
{
    public PresentListManagerBase ListManager
    {
        get { return listManager; }
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = iData as PresentParentListData;
        base.ChangeData(dataId, iData);
    }
}
