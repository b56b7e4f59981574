/// <summary>
/// アイテム用リスト
/// </summary>
public class ItemScrollList : ScrollListBase<ItemListData>
{
}
