using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;

/// <summary>
/// オプションが読み込まれたときに返すパラメータ
/// </summary>
public class OptionLoadParameter : ISceneLoadParameter {
	/// <summary>
	/// シーン移動時の処理
	/// </summary>
	public Action OnChangeScene;
	/// <summary>
	/// オプション画面読み込みパラメータのコンストラクタ
	/// </summary>
	public OptionLoadParameter(OptionCategory category, Action onChangeScene, bool isEvent) {
		// Works on a clone so edits do not touch Player until a save succeeds.
		Option = SingletonBase<Player>.Instance.Option.Clone();
		// The user name lives in the user status, so it is copied in for editing here.
		Option.Game.UserName = SingletonBase<Player>.Instance.UserStatus.userName;
		Result = MessageID.None;
		CategoryLocation = category;
		OnChangeScene += onChangeScene;
		IsEvent = isEvent;
	}
	/// <summary>
	/// オプション
	/// </summary>
	public Option Option {
		get; private set;
	}
	/// <summary>
	/// オプション画面を開いている場所
	/// </summary>
	public OptionCategory CategoryLocation {
		get; set;
	}
	/// <summary>
	/// オプション画面終了後に表示するメッセージ
	/// </summary>
	public MessageID Result {
		get; set;
	}
	/// <summary>
	/// 設定が変更されているか
	/// </summary>
	public bool IsChanged {
		get; set;
	}
	/// <summary>
	/// イベントシーンから遷移してきたか
	/// </summary>
	public bool IsEvent {
		get; set;
	}
}
