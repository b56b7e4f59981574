using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// サウンドチェッククラス
/// タップ時に音を鳴らす
/// </summary>
public class OptionSoundChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	/// <summary>
	/// ライブ中に再生する音か
	/// </summary>
	[SerializeField]
	bool forLiveCheck = false;
	/// <summary>
	/// 音の種類
	/// </summary>
	[SerializeField]
	Type soundType = Type.SE;
	/// <summary>
	/// SEのタイプ
	/// </summary>
	[SerializeField]
	OptionItemSeType seType = null;
	/// <summary>
	/// ポインタを押し込んだ時に呼ばれる
	/// </summary>
	/// <param name="eventData">ポインターデータ</param>
	public void OnPointerDown(PointerEventData eventData) {
		// Voice plays on press and SE on release; a new voice stops the previous one first.
		if (soundType == Type.Voice) {
			SoundManager.Instance.StopVoice();
			// The ID matches VoiceCheckId, whose cue sheet OptionManager loads.
			var name = forLiveCheck
				? "vo_general_" + 4.ToString("000") + "_002_001"
				: "vo_general_" + 4.ToString("000") + "_003_002";
			SoundManager.Instance.PlayVoice(name);
		}
	}
	/// <summary>
	/// ポインタを離したときに呼ばれる
	/// </summary>
	/// <param name="eventData">ポインターデータ</param>
	public void OnPointerUp(PointerEventData eventData) {
		if (soundType == Type.SE) {
			SoundManager.Instance.StopSE();
			if (forLiveCheck) {
				// Uses the currently selected tap sound, so a change is heard before saving.
				var sePath = "TapSE_" + seType.Value + "_Perfect";
				SoundManager.Instance.PlayLiveTapSE(sePath);
			} else {
				SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0.0f);
			}
		}
	}
	/// <summary>
	/// 音のタイプ
	/// </summary>
	public enum Type {
		SE,
		Voice,
	}
}
