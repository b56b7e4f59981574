/// <summary>
/// オプションメニューノードクラス
/// </summary>
public class OptionMenuNode : SimpleMenuNode {
	/// <summary>
	/// カテゴリー
	/// </summary>
	public OptionCategory Category {
		get; private set;
	}
	/// <summary>
	/// カテゴリー設定
	/// </summary>
	/// <param name="data">タブ一覧メニューデータ</param>
	protected override void setCategory(TabListMenuData data) {
		// The tab index equals the OptionCategory value, which SwitchPanel relies on to index
		// groups.
		Category = (data as OptionMenu).Category;
		categoryNumber = (int)Category;
	}
}
