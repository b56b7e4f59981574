/// <summary>
/// ショップ・カテゴリタブメニューノード
/// </summary>
public class ShopMenuNode : GachaLikeMenuNodeBase
{

  /// <summary>
  /// ショップのカテゴリ
  /// </summary>
  public ItemCategory Category { get; private set; }

  /// <summary>
  /// データ設定
  /// </summary>
  /// <param name="task">初期化用タスク</param>
  /// <param name="data">表示データ</param>
  public override void SetData(
    TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index
  )
  {
    // Throws if data is not a ShopCategory.
    this.Category = (ItemCategory)(data as NetworkModel.ShopCategory).shopCategory;
    this.Type = PaymentType.Coin;
    this.PaymentKey = PaymentType.Coin.ToString();

    base.SetData(manager, task, data, index);
  }
}
