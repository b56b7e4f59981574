/*
 * Controls the option screen. Initialize takes an OptionLoadParameter, gives its cloned Option to
 * every panel, wires the back and save buttons, and sets IsChanged whenever any changeable item
 * under the view reports an edit. IsChanged also sets whether the save button is interactable.
 * Saving collects panel values into the clone and sends the user name and notification flags to
 * the server. Only on success are the options stored and copied into the player's settings.
 * SetSceneBackAction stores the panel state in the parameter before a scene change, so the screen
 * can come back to the same tab, values and unsaved flag.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 設定マネージャークラス
/// </summary>
public class OptionManager : MonoBehaviour {
	/// <summary>
	/// 声チェック用ID
	/// </summary>
	public const int VoiceCheckId = 4;
	/// <summary>
	/// 設定グループ
	/// </summary>
	[SerializeField]
	OptionPanel[] groups = null;
	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	Button backButton = null;
	/// <summary>
	/// 保存ボタン
	/// </summary>
	[SerializeField]
	Button saveButton = null;
	/// <summary>
	/// 表示エリア
	/// </summary>
	[SerializeField]
	RectTransform view = null;
	/// <summary>
	/// スクロールリスト
	/// </summary>
	[SerializeField]
	ScrollRect scrollRect = null;
	/// <summary>
	/// 変更されているか
	/// </summary>
	bool isChanged = false;
	/// <summary>
	/// シーン読込パラメータ
	/// </summary>
	OptionLoadParameter param = null;
	/// <summary>
	/// 設定データ
	/// </summary>
	Option option = null;
	/// <summary>
	/// 表示しているカテゴリー
	/// </summary>
	public OptionCategory CurrentCategory {
		get; private set;
	}
	/// <summary>
	/// 変更されているか
	/// </summary>
	public bool IsChanged {
		get { return isChanged; }
		// The save button is enabled exactly while there are unsaved changes.
		set { saveButton.interactable = isChanged = value; }
	}
	/// <summary>
	/// イベントから遷移してきたかどうか
	/// </summary>
	public bool IsEvent {
		get; private set;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="p">シーン遷移パラメータ</param>
	/// <param name="onClose">戻るボタンを押したときの処理</param>
	/// <param name="isPopup">ポップアップ表示か</param>
	public void Initialize(OptionLoadParameter p, Action onClose, bool isPopup) {
		param = p;
		option = p.Option;
		IsEvent = param.IsEvent;
		// Earlier back listeners are cleared so only the given onClose runs.
		backButton.onClick.RemoveAllListeners();
		backButton.onClick.AddListener(() => onClose());
		backButton.AddCancelSE();
		saveButton.onClick.AddListener(() => {
			// In popup mode a successful save also closes the popup; on the scene screen the user
			// stays after saving.
			if (isPopup) {
				save(onClose);
			} else {
				save();
			}
		});
		saveButton.AddTapSE();
		// Panels must be initialized before SwitchSoundVolume, which reads their volume items.
		groups.ForEach(g => g.Initialize(option));
		CurrentCategory = p.CategoryLocation;
		SwitchSoundVolume();
		view.GetComponentsInChildren<OptionChangeableItem>()
			.ForEach(o => o.OnItemValueChange += () => IsChanged = true);
		// Set after the listeners are attached, so a screen reopened after a live keeps the
		// unsaved flag and the matching save-button state.
		IsChanged = p.IsChanged;
		SoundManager.Instance.LoadCue(CueSheet.LiveSE);
		SoundManager.Instance.LoadCue(CueSheet.general, OptionManager.VoiceCheckId);
		// A non-None Result means the screen was reopened with a message to show, such as a
		// calibration outcome.
		if (p.Result != MessageID.None) {
			BasePopUp<SimplePopup>.CreateInstance(popup => {
				if (p.Result == MessageID.CalibrationSuccess) {
					var liveStagePanel = groups.First(g => g.Category == OptionCategory.LiveStage) as OptionLiveStagePanel;
					// Closing the popup without pressing Decide runs ResetCalibration, which
					// reverts to the stored calibration.
					popup.OnClose += liveStagePanel.ResetCalibration;
					// The offset is clamped to -99..99 and shown signed with two digits: 7 gives
					// "+07", -120 gives "-99", 0 gives "00".
					var value = Mathf.Clamp(option.LiveStage.Calibration, -99, 99);
					popup.AddTopInformation(p.Result, value.ToString("+00;-00;00"));
					popup.AddBottomInformation(MessageID.CalibrationIndicate, TextAnchor.MiddleLeft);
					popup.AddButton(MessageID.ButtonLabelDecide, () => {
						// Decide detaches the revert first, so the measured value stays and is
						// marked as an unsaved change.
						popup.OnClose -= liveStagePanel.ResetCalibration;
						IsChanged = true;
					});
				} else {
					popup.AddTopInformation(MessageManager.GetMessage(p.Result), 24, HelpHintID.Calibration, true);
					popup.AddButton(MessageID.ButtonLabelOK);
				}
				// Cleared so the same message is not shown again if this parameter is reused.
				p.Result = MessageID.None;
			}, PopUpAlphaType.Light);
		}
	}
	/// <summary>
	/// 保存処理
	/// </summary>
	/// <param name="onClose">成功時の処理</param>
	void save(Action onClose = null) {
		// Only the user name and four notification flags, each sent as 1 or 0, go into the
		// request.
		SaveToParameter();
		var notification = option.Notification;
		Request<ResOption> req = SingletonBase<ApiClient>.Instance.MakeRequest<ResOption>(
			new StringParam<string>("userName", option.Game.UserName),
			new StringParam<int>("raidRequest", notification.Request ? 1 : 0),
			new StringParam<int>("privateLesson", notification.PrivateLesson ? 1 : 0),
			new StringParam<int>("greeting", notification.Greeting ? 1 : 0),
			new StringParam<int>("gachaChanceVariation", notification.Gacha ? 1 : 0)
		);
		req.OnSuccess += (res) => {
			// The options are stored and copied into the player's settings only after the server
			// accepts them; clearing IsChanged then disables the save button.
			option.Save();
			SingletonBase<Player>.Instance.UserStatus.UpdateUserName(option.Game.UserName);
			Copier.CopyProperty(option, SingletonBase<Player>.Instance.Option);
			IsChanged = false;
			if (onClose != null) {
				onClose();
			}
		};
		StartCoroutine(req.Connect());
	}
	/// <summary>
	/// シーン遷移パラメータに設定する
	/// </summary>
	public void SaveToParameter() {
		groups.ForEach(g => g.Save());
	}
	/// <summary>
	/// パネルを切り替える
	/// </summary>
	/// <param name="panelIndex">切り替えるパネルのインデックス</param>
	public void SwitchPanel(int panelIndex) {
		// The index both selects groups[panelIndex] and becomes the category, so the groups array
		// must follow OptionCategory order.
		CurrentCategory = (OptionCategory)panelIndex;
		groups.ForEach(n => n.gameObject.SetActive(false));
		var rect = groups[panelIndex].GetComponent<RectTransform>();
		scrollRect.content = rect;
		// Vertical scrolling is turned on only when the panel is taller than the viewport; for
		// example, a 1200-high panel in an 800-high viewport scrolls.
		scrollRect.vertical = scrollRect.viewport.sizeDelta.y < rect.sizeDelta.y;
		rect.gameObject.SetActive(true);
		SwitchSoundVolume();
	}
	/// <summary>
	/// サウンドボリュームを反映する
	/// </summary>
	public void SwitchSoundVolume() {
		// The live tab previews live volumes; every other tab applies the general sound panel
		// volumes.
		if (CurrentCategory == OptionCategory.LiveStage) {
			var soundPanel = groups.First(g => g.Category == OptionCategory.LiveStage) as OptionLiveStagePanel;
			soundPanel.ChangeSoundVolume();
		} else {
			var soundPanel = groups.First(g => g.Category == OptionCategory.Sound) as OptionSoundPanel;
			soundPanel.ChangeSoundVolume();
		}
	}
	/// <summary>
	/// シーン遷移時の処理を登録する
	/// </summary>
	public void SetSceneBackAction() {
		SaveToParameter();
		// The tab and unsaved flag are recorded so the screen can restore them when it is reloaded
		// with this parameter.
		param.CategoryLocation = this.CurrentCategory;
		param.IsChanged = IsChanged;
		if (param.OnChangeScene != null) {
			param.OnChangeScene();
		}
	}
	/// <summary>
	/// インスタンス破棄時の処理
	/// </summary>
	void OnDestroy() {
		// Releases the cue sheets loaded in Initialize.
		SoundManager.Instance.UnLoadCue(CueSheet.LiveSE);
		SoundManager.Instance.UnLoadCue(CueSheet.general, OptionManager.VoiceCheckId);
	}
}
