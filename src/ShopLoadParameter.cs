using System.Collections.Generic;

/// <summary>
/// SceneLoaderに渡すパラメータ
/// </summary>
public class ShopLoadParameter : ISceneLoadParameter
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="itemCategory">ユーザーのアイテムカテゴリ</param>
	/// <param name="data">データ</param>
	public ShopLoadParameter(ItemCategory itemCategory, List<ShopListData> data = null)
	{
		// data is null when there is no earlier list to restore.
		this.Category = itemCategory;
		this.PreviousData = data;
	}

	/// <summary>
	/// ユーザーのアイテムカテゴリ
	/// </summary>
	public ItemCategory Category { get; private set; }

  /// <summary>
  /// データ
  /// </summary>
  public List<ShopListData> PreviousData { get; private set; }
}
