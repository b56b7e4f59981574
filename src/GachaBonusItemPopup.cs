/// <summary>
/// ガシャボーナスアイテム画面のポップアップ
/// </summary>
public class GachaBonusItemPopup : FlatPopup<GachaBonusItemPopup>
{
}
