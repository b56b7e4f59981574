/// <summary>
/// List manager that pairs received reward entries with their scroll list and adds no behaviour of
/// its own.
/// </summary>
public class ReceivedPresentListManager : ListManagerBase<RewardItemListData, ReceivedPresentScrollList> {
}
