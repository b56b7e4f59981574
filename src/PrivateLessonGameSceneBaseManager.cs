/*
 * Shared base for the lesson minigame scenes. It sets the frame rate, sound volumes and scene
 * parameters, plays overlays with input blocking, and handles pause, the resume countdown and
 * quitting. It also measures game time and sends the result. Subclasses call initializeGameScene
 * first, then GameTimeUpdate each frame. They read DeltaTime, which is zero unless the game is
 * fully unpaused. Every ending goes through finalizeGame: a quit from pause returns to the
 * previous scene, while a normal end posts the result and loads the result scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Donuts.Common;
using Donuts;

public class PrivateLessonGameSceneBaseManager : SceneBase
{
	public enum PrivateLessonGameSE
	{
		Miss,
		Bad,
		Good,
		Great,
		Perfect
	}
	/// <summary>ポーズ中かどうかの判定</summary>
	private enum PauseMode
	{
		/// <summary>オフのケース</summary>
		Off = 0,
		/// <summary>オンのケース</summary>
		On,
		/// <summary>カウントダウン中のケース</summary>
		CountDown
	}
	/// <summary>プライベートレッスンゲームのフレーム数</summary>
	private const int PrivateLessonGameFps = 60;

	#region SerializedField
	[SerializeField]
	protected PrivateLessonGameScoreGauge scoreManager;
	[SerializeField]
	protected PrivateLessonGamePause pauseManager;
	/// <summary>オーバーレイアニメーション</summary>
	[SerializeField]
	private SsSprite overlayAnime;
	/// <summary>オーバーレイのデータ</summary>
	[SerializeField]
	private SsAnimation[] overlayDatas;
	/// <summary>Spineキャラクター</summary>
	[SerializeField]
	protected SpineController spineChar;
	#endregion

	/// <summary>入ってくるパラメータクラス</summary>
	protected PrivateLessonGameSceneParam sceneParam;
	/// <summary>戻す時のBGMの音量</summary>
	protected float standardBgmVolume;
	/// <summary>ポーズモードのステータス</summary>
	private PauseMode pauseMode = PauseMode.Off;
	/// <summary>ゲームが始まってからの経過時間</summary>
	public float GameTime { get; private set; }
	/// <summary>1frame間の経過時間</summary>
	public float DeltaTime { get; private set; }
	/// <summary>サウンドのオフセット時間</summary>
	private float startOffSetSoundTime;
	/// <summary>一時中断かどうか</summary>
	private bool isDiscontinuation = false;

	/// <summary>
	/// Working copy of the volume settings that the fades change. OnDestroy reapplies the player's
	/// own options.
	/// </summary>
	private Option volumeOption = new Option();

	/// <summary>アニメーションシーンかどうか（タップエフェクトチェック）</summary>
	protected override bool isAnimationScene { get { return true; } }
	/// <summary>旧デザインで表示するかどうか</summary>
	protected override bool isOldDesign { get { return false; } }
	/// <summary>背景タイプ</summary>
	protected override Background background { get { return Background.PrivateLessonGame; } }
	/// <summary>BGMのIDを指定</summary>
	protected override BgmID bgm { get { return BgmID.None; } }
	/// <summary>共通の初期化処理</summary>
	protected void initializeGameScene()
	{
		SoundManager.Instance.StopBGM();
		Application.targetFrameRate = PrivateLessonGameFps;
		Ticker.IsEnabled = false;
		TouchSwipeEffect.Instance.Hide();
		// The loaded parameter must be a PrivateLessonGameSceneParam, or this cast throws.
		sceneParam = (PrivateLessonGameSceneParam)SceneManager.Instance.LoadParameter;
		initializeSound();
	}

	/// <summary>スコア表示の時のオーバーレイ生成用</summary>
	protected void playOverlay(OverlayType type, System.Action onFinish, bool isBlock = true)
	{
		// With isBlock set, input stays blocked for the whole overlay and is released after
		// onFinish runs. The overlay type indexes overlayDatas.
		if (isBlock)
		{
			InputBlocker.Instance.Block();
		}
		overlayAnime.Animation = overlayDatas[(int)type];
		// Plain assignment replaces any earlier handler, so only the latest overlay's callback
		// runs.
		overlayAnime.AnimationFinished = (animation) =>
		{
			onFinish();
			if (isBlock)
			{
				InputBlocker.Instance.Release();
			}
		};

		GameUtility.SimpleReplay(overlayAnime);
	}

	/// <summary>ポーズ</summary>
	private void OnApplicationPause(bool isPausing)
	{
		// Sending the app to the background pauses the game only when no overlay is playing. This
		// path ignores DisablePause.
		if (isPausing && !overlayAnime.IsPlaying())
		{
			pauseManager.TogglePauseScreen(true);
			OnPause();
		}
	}
	/// <summary>ポーズ</summary>
	public void OnPause()
	{
		pauseMode = PauseMode.On;
		SoundManager.Instance.Pause();
		// A zero timeScale stops scaled time and WaitForSeconds waits. pauseMode separately holds
		// DeltaTime at zero.
		Time.timeScale = 0;
		onPauseChild();
	}

	protected virtual void onPauseChild()
	{
	}

	/// <summary>ポーズ解除</summary>
	public void OnUnPause()
	{
		// CountDown mode keeps DeltaTime at zero while the countdown overlay plays. The game
		// resumes only in onUnPauseEnd.
		pauseMode = PauseMode.CountDown;
		playOverlay(OverlayType.CountDown, onUnPauseEnd);
	}

	protected void onUnPauseEnd()
	{
		pauseMode = PauseMode.Off;
		SoundManager.Instance.Unpause();
		onUnPauseEndChild();
		Time.timeScale = 1;
		spineChar.UnPause();
	}

	protected virtual void onUnPauseEndChild()
	{
	}

	/// <summary>ポーズ画面中に終了選択時</summary>
	public void OnPauseToGameEnd()
	{
		BasePopUp<SimplePopup>.CreateInstance((popup) =>
		{
			popup.AddTitle(null);
			popup.AddTopInformation(MessageID.PrivateLessonGameStopConfirm);
			popup.AddButton(MessageID.ButtonLabelYes, () =>
			{
				// Marks the end as a quit, so finalizeGame goes back instead of posting a result.
				isDiscontinuation = true;
				spineChar.Pause();
				finalizeGame();
				onPauseToGameEndChild();
			},
			MessageID.ButtonLabelNo);
		}, PopUpAlphaType.Light);
	}

	protected virtual void onPauseToGameEndChild()
	{
	}

	/// <summary>ゲームの経過時間の算出</summary>
	public void GameTimeUpdate()
	{
		// GameTime follows the sound clock minus the offset from setStartTime, so it tracks the
		// audio rather than frames.
		GameTime = SoundManager.Instance.Time - startOffSetSoundTime;
		// DeltaTime is zero in both the On and CountDown pause modes.
		DeltaTime = pauseMode == PauseMode.Off ? Time.deltaTime : 0f;
	}

	/// <summary>サウンドのオフセットタイム</summary>
	protected void setStartTime(float startTime)
	{
		startOffSetSoundTime = startTime;
	}
	/// <summary>キャラのモーションのタイプを返す</summary>
	protected int getCharacterMotionType()
	{
		CharacterMotionMaster characterMotion = CharacterMotionMaster.GetByPK(new long[] { (int)sceneParam.CharacterId });
		return characterMotion.PersonalityId;
	}
	/// <summary>スパインキャラの選択したjerseyを適用</summary>
	protected string getJerseyName(int id)
	{
		int novelId = 1;
		// Example: id 7 gives "spine_att_0001_07". The first number is always 1.
		return string.Format("spine_att_{0:D4}_{1:D2}", novelId, id);
	}
	protected void initializeSound()
	{
		// Copies the player's sound settings into volumeOption, and reuses the BGM volume as the
		// live-stage volume.
		standardBgmVolume = Player.Instance.Option.Sound.BgmVolume;
		volumeOption.Sound.BgmVolume = this.standardBgmVolume;
		volumeOption.Sound.SEVolume = Player.Instance.Option.Sound.SEVolume;
		volumeOption.Sound.VoiceVolume = Player.Instance.Option.Sound.VoiceVolume;
		volumeOption.LiveStage.Volume = this.standardBgmVolume;
		volumeOption.LiveStage.TapSEVolume = Player.Instance.Option.LiveStage.TapSEVolume;
		SoundManager.Instance.SetAllVolumes(this.volumeOption);
		SoundManager.Instance.LoadCue(CueSheet.LiveSE);
		SoundManager.Instance.LoadCue(CueSheet.SE);
	}

	/// <summary>BGMの音量をフェードイン</summary>
	protected void setFadeInBGM(float durationTime)
	{
		// 音量調整
		volumeOption.Sound.BgmVolume = 0f;
		volumeOption.LiveStage.Volume = 0f;
		SoundManager.Instance.SetAllVolumes(volumeOption);

		// The volume is zeroed first, so the fade starts silent and rises to standardBgmVolume.
		StartCoroutine(fadeBgm(0f, standardBgmVolume, durationTime));
	}
	/// <summary>BGMの音量をフェードアウト</summary>
	protected IEnumerator fadeOutWaitBgm(float startFadeOutTime, float durationTime)
	{
		// Polls every frame until the audio-based GameTime reaches startFadeOutTime.
		while (GameTime < startFadeOutTime)
		{
			yield return null;
		}

		StartCoroutine(fadeBgm(standardBgmVolume, 0f, durationTime));
	}
	/// <summary>BGMを修正するモード</summary>
	protected IEnumerator fadeBgm(float startVolume, float endVolume, float durationTime, System.Action callback = null)
	{
		float durationTimeCount = 0f;

		while (durationTimeCount < durationTime)
		{
			// Advancing by DeltaTime halts the fade during a pause. The volume is set to endVolume
			// after the loop, so it lands exactly there; with a zero duration the loop is skipped.
			durationTimeCount += DeltaTime;
			volumeOption.Sound.BgmVolume = Mathf.Lerp(startVolume, endVolume, durationTimeCount / durationTime);
			SoundManager.Instance.SetAllVolumes(volumeOption);
			yield return null;
		}
		volumeOption.Sound.BgmVolume = endVolume;
		SoundManager.Instance.SetAllVolumes(volumeOption);
		if (callback != null)
		{
			callback();
		}
	}
	/// <summary>private系の新headerに沿ったSE方法</summary>
	public void PlaySe(PrivateLessonGameSceneBaseManager.PrivateLessonGameSE se)
	{
		// The enum name is appended, so Miss gives "TapSE_0_Miss".
		string seName = "TapSE_0_" + se;
		SoundManager.Instance.PlayLiveTapSE(seName);
	}

	/// <summary>ポップアップのチェック</summary>
	protected void showRulePopup(System.Action callback)
	{
		// One save flag is kept per lesson id. The popup appears only while the flag is 0, and the
		// flag is set to 1 when the popup closes.
		string ruleKeyName = SaveKey.privateLessonMiniGameRule.ToString() + sceneParam.LessonMaster.LessonId;
		int isShowed = SaveManager.GetInt(ruleKeyName, 0);
		if (isShowed != 0)
		{
			callback();
			return;
		}
		BasePopUp<PrivateLessonRulePopup>.CreateInstance(delegate (PrivateLessonRulePopup popup)
		{
			popup.OnClose += delegate
			{
				SaveManager.SetInt(ruleKeyName, 1);
				callback();
			};
			popup.SetData(sceneParam.LessonMaster.LessonId, sceneParam.LessonMaster.RuleNum);
			popup.Show();
		}, PopUpAlphaType.Light);
	}
	/// <summary>ゲーム終了処理</summary>
	protected void finalizeGame()
	{
		if (isDiscontinuation)
		{
			// Registered before Back, so if OnAbortLoad fires, the quit flag is cleared and time
			// is frozen again.
			SceneManager.Instance.OnAbortLoad += () =>
			{
				isDiscontinuation = false;
				Time.timeScale = 0;
			};
			SceneManager.Instance.Back();
		}
		else
		{
			connectResult();
		}
	}

	/// <summary>ゲーム終了処理</summary>
	private void connectResult()
	{
		var request = Donuts.Network.ApiClient.Instance.MakeRequest<NetworkModel.ResIngTrainingResult>(
			new Donuts.Network.StringParam<long>("trainingPlayId", sceneParam.PlayId),
			new Donuts.Network.StringParam<long>("characterId", sceneParam.CharacterId),
			new Donuts.Network.StringParam<long>("trainingId", sceneParam.LessonMaster.LessonId),
			new Donuts.Network.StringParam<long>("difficulty", (int)sceneParam.Difficulty),
			new Donuts.Network.StringParam<long>("trainingResult", (int)scoreManager.GetRank()),
			new Donuts.Network.StringParam<long>("score", scoreManager.Score)
		);

		// Retries are on. The result scene loads only from OnSuccess, and the config reads the
		// rank again.
		request.DoRetry = true;
		request.OnSuccess += (NetworkModel.ResIngTrainingResult res) =>
		{
			PrivateLessonConfig config = new PrivateLessonConfig((int)sceneParam.CharacterId, sceneParam.LessonMaster.LessonId, sceneParam.Difficulty, (int)scoreManager.GetRank());
			var param = new PrivateLessonResultLoadParameter(res, config);

			SceneManager.Instance.LoadScene(Scene.PrivateLessonResult, param);
		};
		StartCoroutine(request.Connect());
	}

	/// <summary>おわり</summary>
	private void OnDestroy()
	{
		// 中断処理をキャンセルしておかないと
		StopAllCoroutines();

		// Restores a 30 fps target, and the player's saved volumes replace the working
		// volumeOption.
		Application.targetFrameRate = 30;
		TouchSwipeEffect.Instance.Show();
		SoundManager.Instance.SetAllVolumes(Player.Instance.Option);
		SoundManager.Instance.UnLoadCue(CueSheet.LiveSE);
	}
}
