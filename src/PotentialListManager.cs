/// <summary>
/// Manages potential rows: it clears every row's current-type flag, refreshes all nodes through the
/// scroll list, and finds a node by card type id.
/// </summary>
public class PotentialListManager : ListManagerBase<PotentialListData, PotentialScrollList>
{
    /// <summary>
    /// すべてのデータの現在タイプ指定を解除する
    /// </summary>
    public void EnableAll()
    {
        foreach (var data in listDatas)
        {
            data.IsCurrentType = false;
        }
    }

    public void UpdateList()
    {
        this.scrollList.UpdateAllNode();
    }

    /// <summary>
    /// カードタイプIdで検索して取得する
    /// </summary>
    /// <param name="cardTypeId">Card type identifier.</param>
    public PotentialNode GetNodeByTypeId(int cardTypeId)
    {
        return this.scrollList.GetNode(n => n.Data.CardTypeId == cardTypeId);
    }
}
