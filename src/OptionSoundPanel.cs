using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サウンド設定パネルクラス
/// </summary>
public class OptionSoundPanel : OptionPanel {
	/// <summary>
	/// BGMアイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume bgm = null;
	/// <summary>
	/// SEアイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume se = null;
	/// <summary>
	/// ボイスアイテム
	/// </summary>
	[SerializeField]
	OptionItemVolume voice = null;
	/// <summary>
	/// リセットボタン
	/// </summary>
	[SerializeField]
	Button reset = null;
	/// <summary>
	/// サウンド設定
	/// </summary>
	SoundOption option = null;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="o">オプションデータ</param>
	public override void Initialize(Option o) {
		option = o.Sound;
		Category = OptionCategory.Sound;
		bgm.Initialize(option.BgmVolume);
		se.Initialize(option.SEVolume);
		voice.Initialize(option.VoiceVolume);
		// Reset only sets the three sliders to 0.5; each assignment also triggers the shared
		// volume handler.
		reset.onClick.AddListener(() => {
			bgm.Value = 0.5f;
			se.Value = 0.5f;
			voice.Value = 0.5f;
		});
		reset.AddTapSE();
		bgm.OnValueChange = voice.OnValueChange = se.OnValueChange = (_) => { ChangeSoundVolume(); };
	}
	/// <summary>
	/// 設定を保存
	/// </summary>
	public override void Save() {
		option.BgmVolume = bgm.Value;
		option.SEVolume = se.Value;
		option.VoiceVolume = voice.Value;
	}
	/// <summary>
	/// 音量を反映
	/// </summary>
	public void ChangeSoundVolume() {
		// -1 is passed for the tap SE volume, which this panel does not edit.
		SoundManager.Instance.SetVolume(bgm.Value, se.Value, voice.Value, -1f);
	}
}
