/// <summary>
/// オプションメニュークラス
/// </summary>
public class OptionMenu : TabListMenuData {
	public OptionMenu(OptionCategory category) {
		Category = category;
		// The description message ID is OptionGameMessageBar plus the category value, so those
		// messages follow enum order.
		var message = MessageID.OptionGameMessageBar + (int)category;
		description = MessageManager.GetMessage(message);
	}

	/// <summary>
	/// カテゴリー
	/// </summary>
	public OptionCategory Category {
		get; private set;
	}

	public override string MenuPath {
		// Option tabs have no menu path.
		get { return string.Empty; }
	}
}
