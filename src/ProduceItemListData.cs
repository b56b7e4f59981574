/// <summary>
/// 育成時に使用するアイテム
/// </summary>
public class ProduceItemListData : ItemListData
{
    /// <summary>
    /// Owned items open this scene when tapped; unowned ones go to the shop.
    /// </summary>
    protected override Scene targetScene { get { return Scene.ItemProduceCardSelect;}}
}
