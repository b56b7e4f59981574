/// <summary>
/// Scroll list for ItemListData rows, adding nothing to its base.
/// </summary>
public class PopupItemScrollList : ScrollListBase<ItemListData>
{
}
