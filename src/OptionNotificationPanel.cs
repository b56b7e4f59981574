using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通知設定パネルクラス
/// </summary>
public class OptionNotificationPanel : OptionPanel {
	/// <summary>
	/// スタミナ全回復通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff recovery = null;
	/// <summary>
	/// プライベートレッスン通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff privateLesson = null;
	/// <summary>
	/// レイドリクエスト通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff request = null;
	/// <summary>
	/// 挨拶通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff greeting = null;
	/// <summary>
	/// ガチャチャンスアップ通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff gacha = null;
	/// <summary>
	/// フリーコインの制限通知アイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff coinLimit = null;
	/// <summary>
	/// 通知設定
	/// </summary>
	NotificationOption option = null;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="o">オプションデータ</param>
	public override void Initialize(Option o) {
		option = o.Notification;
		Category = OptionCategory.Notification;
		recovery.Initialize(option.Recovery);
		privateLesson.Initialize(option.PrivateLesson);
		request.Initialize(option.Request);
		greeting.Initialize(option.Greeting);
		gacha.Initialize(option.Gacha);
		coinLimit.Initialize(option.FreeCoinLimit);
	}
	/// <summary>
	/// オプションを保存
	/// </summary>
	public override void Save() {
		option.Recovery = recovery.Value;
		option.PrivateLesson = privateLesson.Value;
		option.Request = request.Value;
		option.Greeting = greeting.Value;
		option.Gacha = gacha.Value;
		option.FreeCoinLimit = coinLimit.Value;
	}
}
