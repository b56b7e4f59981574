/// <summary>
/// 一時受取BOXのプレゼントの親クラス
/// </summary>
public class InterimPresentParentNode : PresentParentNode
{
    /// <summary>
    /// Called by a child when its timer expires; it redraws every node and runs the manager's
    /// pickup handling again for this parent row.
    /// </summary>
    public void UpdateTimeOverDisplay()
    {
        scrollList.UpdateAllNode();
        listManager.OnPickup(Data);
    }
}
