/*
 * Runs the live-stage section of the option screen: Initialize binds the volume, tap sound,
 * calibration and skill-effect items to the LiveStage part of the Option it is given, and Save
 * writes the item values back into that same object. Any volume change pushes all four live
 * volumes to SoundManager at once. The two live-launch buttons either open a calibration info
 * popup or confirm and load the live-stage scene. Both paths go through
 * OptionManager.SetSceneBackAction before leaving. ResetCalibration lets OptionManager put the
 * stored calibration back after a measurement is rejected.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// ライブ設定パネルクラス
/// </summary>
public class OptionLiveStagePanel : OptionPanel {
	/// <summary>
	/// 設定マネージャー
	/// </summary>
	[SerializeField]
	OptionManager optionManager = null;
	/// <summary>
	/// 音量アイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume volume = null;
	/// <summary>
	/// SE音量アイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume seVolume = null;
	/// <summary>
	/// タップ時のSE音量アイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume tapSeVolume = null;
	/// <summary>
	/// ボイス音量アイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume voiceVolume = null;
	/// <summary>
	/// リセットボタン
	/// </summary>
	[SerializeField]
	Button reset = null;
	/// <summary>
	/// タップSE音量アイテム
	/// </summary>
	[SerializeField]
	OptionItemSeType tapSeType = null;
	/// <summary>
	/// 自動調節アイテム
	/// </summary>
	[SerializeField]
	OptionItemSimpleButtons autoCalibration = null;
	/// <summary>
	/// 手動調節アイテム
	/// </summary>
	[SerializeField]
	OptionItemCalibration calibration = null;
	/// <summary>
	/// スキルエフェクトアイテム
	/// </summary>
	[SerializeField]
	OptionItemOnOff skillEffect = null;
	/// <summary>
	/// ライブ設定値
	/// </summary>
	LiveStageOption option = null;
	/// <summary>
	/// 背景音の名前
	/// </summary>
	string bgmName = "";
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="o">オプションデータ</param>
	public override void Initialize(Option o) {
		option = o.LiveStage;
		// The BGM playing when the panel opens is remembered so restoreBgm can resume it after a
		// calibration popup.
		bgmName = SoundManager.Instance.CurrentBgm;
		Category = OptionCategory.LiveStage;
		volume.Initialize(option.Volume);
		seVolume.Initialize(option.SEVolume);
		voiceVolume.Initialize(option.VoiceVolume);
		tapSeVolume.Initialize(option.TapSEVolume);
		tapSeType.Initialize(option.TapSEType);
		calibration.Initialize(option.Calibration);
		skillEffect.Initialize(option.SkillEffect);
		// Reset only returns the four volumes to 0.5; tap sound type, calibration and skill effect
		// keep their values.
		reset.onClick.AddListener(() => {
			volume.Value = 0.5f;
			seVolume.Value = 0.5f;
			tapSeVolume.Value = 0.5f;
			voiceVolume.Value = 0.5f;
		});
		reset.AddTapSE();
		autoCalibration.Initialize(new[] { createButton(MessageID.ButtonLabelAutoCalibration, LiveType.Calibration, MessageID.StartCalibration),
			createButton(MessageID.ButtonLabelTestLive, LiveType.Test, MessageID.StartTestLive) });
		// One shared delegate is assigned to all four items, so a change to any one slider sends
		// all four current values through ChangeSoundVolume.
		volume.OnValueChange = voiceVolume.OnValueChange = tapSeVolume.OnValueChange = seVolume.OnValueChange = (_)=> { ChangeSoundVolume(); };
	}
	/// <summary>
	/// ボタンを作成
	/// </summary>
	/// <param name="buttonType">表示テキストのタイプ</param>
	/// <param name="liveType">ライブの種類</param>
	/// <param name="confirmMessage">メッセージID</param>
	/// <returns>設定したボタン</returns>
	Action<CanvasButton> createButton(MessageID buttonType, LiveType liveType, MessageID confirmMessage) {
		// Returns a callback that sets up a CanvasButton it is given; both buttons share this
		// setup and differ only in label, live type and confirm message.
		return button => {
			// In event mode the button is disabled, but it still gets its label and tap handler.
			if (optionManager.IsEvent) {
				button.Disable();
			}
			button.SetType(buttonType);
			button.ButtonTapped += () => {
				if (liveType == LiveType.Calibration) {
					// The calibration path opens an info popup and hands it the current manual
					// calibration, the scene-leave action, the popup's Show and restoreBgm.
					BasePopUp<CalibrationInfoPopup>.CreateInstance(popup => {
						var info = popup.GetComponentInChildren<CalibrationInfo>();
						info.SetData(calibration.Value, optionManager.SetSceneBackAction, popup.Show, restoreBgm);
					}, PopUpAlphaType.Light);
				} else {
					BasePopUp<SimplePopup>.CreateInstance(popup => {
						popup.AddTopInformation(confirmMessage);
						popup.AddButton(MessageID.ButtonLabelOK, () => {
							// Saving panel values into the load parameter must come before
							// LoadScene so the option screen can rebuild its unsaved state when it
							// is reopened.
							optionManager.SetSceneBackAction();
							var loadParameter = new LiveStageLoadParameter(liveType, calibration.Value);
							SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveStage, loadParameter);
						}, MessageID.None, null, false, false, true);
					}, PopUpAlphaType.Light);
				}
			};
		};
	}
	/// <summary>
	/// 背景音を再生
	/// </summary>
	void restoreBgm() {
		// After the BGM is restarted, the live volumes are applied again so playback uses this
		// panel's values.
		SoundManager.Instance.PlayBGM(bgmName, false, 0.0f);
		ChangeSoundVolume();
	}
	/// <summary>
	/// 値を保存
	/// </summary>
	public override void Save() {
		// Writes into the LiveStage object taken in Initialize; OptionManager passes a clone here,
		// so the player's settings change only after a successful save.
		option.Volume = volume.Value;
		option.SEVolume = seVolume.Value;
		option.VoiceVolume = voiceVolume.Value;
		option.TapSEVolume = tapSeVolume.Value;
		option.TapSEType = tapSeType.Value;
		option.Calibration = calibration.Value;
		option.SkillEffect = skillEffect.Value;
	}
	/// <summary>
	/// 音量を変更する
	/// </summary>
	public void ChangeSoundVolume() {
		SoundManager.Instance.SetVolume(volume.Value, seVolume.Value, voiceVolume.Value, tapSeVolume.Value);
	}
	/// <summary>
	/// 手動調節の値をリセットする
	/// </summary>
	public void ResetCalibration() {
		// Reads the calibration from the player's stored options rather than the working clone,
		// and sets it on both the clone and the UI item. This drops the freshly measured value.
		var calibration = SingletonBase<Player>.Instance.Option.LiveStage.Calibration;
		option.Calibration = calibration;
		this.calibration.Value = calibration;
	}
}
