using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定パネル抽象クラス
/// </summary>
public abstract class OptionPanel : MonoBehaviour {
	/// <summary>
	/// 設定カテゴリー
	/// </summary>
	public OptionCategory Category {
		// Set by each panel in Initialize; OptionManager finds panels by this value.
		get; protected set;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="option">オプションデータ</param>
	public abstract void Initialize(Option option);
	/// <summary>
	/// オプションを保存
	/// </summary>
	public abstract void Save();
}
