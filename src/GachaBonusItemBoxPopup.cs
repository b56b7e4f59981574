/// <summary>
/// ガシャボーナスアイテムボックス画面
/// </summary>
public class GachaBonusItemBoxPopup : FlatPopup<GachaBonusItemBoxPopup>
{
}
