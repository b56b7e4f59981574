/*
 * Starts the option screen as a tab scene. It reuses the scene load parameter when coming back
 * from another scene, or builds a new one on the Game tab. It builds one tab per OptionCategory,
 * and each tab switches the visible OptionManager panel.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// オプション画面のシーンマネージャークラス
/// </summary>
public class OptionSceneManager : TabListSceneBase {
	/// <summary>
	/// オプションマネージャー
	/// </summary>
	[SerializeField]
	OptionManager optionManager = null;
	/// <summary>
	/// 最初に表示する画面
	/// </summary>
	protected override Title firstViewId {
		get { return Title.Option; }
	}
	/// <summary>
	/// 開始
	/// </summary>
	void Start() {
		// An OptionLoadParameter is present when this scene is re-entered, for example after a
		// calibration or test live.
		var optionLoadParam = Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as OptionLoadParameter;
		if (optionLoadParam == null) {
			// The lambda captures the variable, not its value: it passes whatever optionLoadParam
			// holds when it runs, which is the object created below, or null after returnAction.
			Action onChangeScene = () => Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(optionLoadParam);
			optionLoadParam = new OptionLoadParameter(OptionCategory.Game, onChangeScene, false);
		}
		Action returnAction = () => {
			// Leaving restores volumes from the player's stored options, dropping any previewed
			// but unsaved volume.
			SoundManager.Instance.SetAllVolumes(Donuts.Common.SingletonBase<Player>.Instance.Option, false);
			optionLoadParam = null;
			Donuts.Common.SingletonMonoBehaviour<SceneManager>.Instance.Back();
		};
		optionManager.Initialize(optionLoadParam, returnAction, false);
		var menus = GameUtility.GetEnumValues<OptionCategory>().Select(d => new OptionMenu(d));
		// The starting tab comes from the category that OptionManager.Initialize read from the
		// parameter.
		initialize(menus.ToArray(), (int)optionManager.CurrentCategory);
		startTask();
	}
	/// <summary>
	/// アクティベート
	/// </summary>
	/// <param name="node">タブリストメニューノード</param>
	public override void Activate(TabListMenuNode node) {
		// The panel switch happens before the base tab activation.
		optionManager.SwitchPanel(node.Index);
		base.Activate(node);
	}
}
