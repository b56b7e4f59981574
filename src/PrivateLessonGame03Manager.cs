/*
 * Runs the photo-pose minigame. It loads game data, builds the Spine character, and takes the
 * player through the rule popup and the start overlays. Each frame it advances the timer and polls
 * the mark manager until time runs out or the marks are used up. Flick results arrive through
 * OnMarkHit and OnMarkFail, which score the shot and pass it to the hit-count manager. That
 * manager calls back ShowNextMark, or JudgmentHitCount after five shots. JudgmentHitCount's
 * coroutine plays a pose, the shutter and the flash, then starts the window reset, whose end shows
 * the next mark.
 */
using System.Collections;
using Donuts.Common;
using Random = UnityEngine.Random;
using uTools;
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonGame03Manager : PrivateLessonGameSceneBaseManager
{
    #region SerializedField
    /// <summary>撮影回数表示用テキスト</summary>
    [SerializeField] private Text textRemainingCount;
    /// <summary>判定印マネージャー</summary>
    [SerializeField] private PrivateLessonGame03MarkManager markManager;
	/// <summary>撮影判定のマネージャー</summary>
	[SerializeField] private PrivateLessonGame03HitCountManager hitCountManager;
	/// <summary>制限時間バーウインドウ</summary>
	[SerializeField] private PrivateLessonGame03TimerWindow timerWindow;
	/// <summary>カメラフラッシュのエフェクト</summary>
	[SerializeField] private ParticleSystem flashEffect;
	/// <summary>カメラフラッシュ用のライト</summary>
	[SerializeField] private Animation flashLight;
	/// <summary>エモーションマネージャー</summary>
	[SerializeField] private PrivateLessonGameEmotionManager emotionManager;
	/// <summary>フリックフィールドのゲームオブジェクト</summary>
	[SerializeField] private GameObject gameObjectFlickField;
    #endregion

    /// <summary>Spineキャラのスケール</summary>
    private const float SpineCharScale = 100f;
    /// <summary>ゲームデータファイルネーム</summary>
    private const string GameDataName = "PrivateLessonGame03Data.enc";
	/// <summary>方向の最大数</summary>
	private const int DirectionMax = 3;
	/// <summary>アイドルスピード</summary>
	private const float IdolBpm = 60f;
	/// <summary>停止スピード</summary>
	private const float IdolPause = 120f;
	/// <summary>停止時のモーションミックスタイム</summary>
	private const float ToIdolMotionMixTime = 0.05f;
	/// <summary>
	/// Used for both waits in shootingScene: one before the shutter and one before the window
	/// reset, so each sequence lasts about one second.
	/// </summary>
	private const float ShootingSceneWaitTime = 0.5f;
	/// <summary>成功となる撮影数</summary>
	private const int SuccessDecisionPoint = 2;

	/// <summary>ゲームの経過時間</summary>
	private float gameLifeTime;
	/// <summary>ゲームの開始時間</summary>
	private float gameStepTime;
	/// <summary>プレイ中かどうか</summary>
	private bool isPlaying = false;
	/// <summary>
	/// True while shootingScene runs, so the time-out check in Update cannot end the game in the
	/// middle of a pose.
	/// </summary>
	private bool isShootingScene;

	/// <summary>データ</summary>
	private PrivateLessonGame03Data data;

	/// <summary>初期描画後一回だけ通るメソッド</summary>
	void Start()
	{
		initializeGameScene();
		ResourceManager.Instance.LoadJson<PrivateLessonGame03Data>(GameDataName, data =>
		{
			this.data = data;
			// Asset names come from the character id; for example, id 7 gives "spine_07".
			// Initialization and the game start wait for this callback.
			spineChar.CreateAnimMixCustomFromResource("spine_" + ((int)sceneParam.CharacterId).ToString("D2"), getJerseyName((int)sceneParam.CharacterId), SpineCharScale, data.MotionNameTable, () =>
			{
				spineChar.InitializeChar("idol_f", IdolBpm);
				for (int i = 0; i < data.MotionNameTable.Length; i++)
				{
					// Every motion in the table blends back into idle over ToIdolMotionMixTime
					// seconds.
					spineChar.SetMix(data.MotionNameTable[i], "idol_f", ToIdolMotionMixTime);
				}

				initializeGame();

				// ゲーム開始
				startTask(startGame);
			});
		});
	}
	/// <summary>Spineキャラ含むその他のUpdate</summary>
	protected override void Update()
	{
		base.Update();
		GameTimeUpdate();
		if (isPlaying)
		{
			updateTimeCount();
			// The game ends when the elapsed time reaches the play time outside a shooting
			// sequence, or when the mark manager reports End. Clearing isPlaying first makes this
			// branch run only once.
			if ((gameLifeTime <= gameStepTime && !isShootingScene) || markManager.UpdateMarkManager() ) 
			{
				isPlaying = false;
				SoundManager.Instance.PlaySE(SE.ScoutClear);
				SoundManager.Instance.StopBGM();
				markManager.GameEnd();
				InputBlocker.Instance.Block();
				playOverlay(OverlayType.Finish, () =>
				{
					finalizeGame();
					InputBlocker.Instance.Release();
				});
			}
		}
	}
	/// <summary>ゲームの初期化</summary>
	private void initializeGame()
	{
		// The difficulty indexes both the pose-count table and the direction table, so each table
		// needs an entry for every difficulty.
		int poseCount = (int)data.PoseCountTables[(int)sceneParam.Difficulty];
		gameStepTime = 0.0f;
		gameLifeTime = (int)data.PlayTime;
		timerWindow.Initialize(gameLifeTime);
		markManager.Initialize(poseCount, data.DirectionTable[(int)sceneParam.Difficulty]);
		hitCountManager.OnResetEnd += OnResetEnd;

		SetRemainingCount();

		scoreManager.InitializeGaugeScore(poseCount);
	}
	/// <summary>ゲームの開始</summary>
	private void startGame()
	{
		showRulePopup(() =>
		{
			InputBlocker.Instance.Block();
			playOverlay(OverlayType.Start, () =>
			{
				playOverlay(OverlayType.CountDown, () =>
				{
					gameObjectFlickField.SetActive(true);
					isPlaying = true;
					SoundManager.Instance.PlayBGM(data.BgmName, startTime:data.BgmStartTime);
					InputBlocker.Instance.Release();
					markManager.ShowNextMark();
				});
			});
		});
	}
	// ゲームのタイムカウント
	private void updateTimeCount()
	{
		// DeltaTime is zero while paused, so the elapsed time and the timer bar both stop.
		gameStepTime += DeltaTime;
		timerWindow.UpdateTimerWindow(DeltaTime);
	}
	/// <summary>カメラ撮影回数テキストの回数表示</summary>
	public void SetRemainingCount()
	{
		textRemainingCount.text = markManager.GetRemainingCount.ToString();
	}
	/// <summary>マークが撮れた場合</summary>
	public void OnMarkHit()
	{
		scoreManager.AddScore(1);
		SoundManager.Instance.PlaySE(SE.UseItem);
		emotionManager.PlaySuccessEmotion(getCharacterMotionType());
		SetRemainingCount();
		hitCountManager.SetHitCount(true);
	}
	/// <summary>マークが撮れなかった場合</summary>
	public void OnMarkFail()
	{
		PlaySe(PrivateLessonGameSE.Miss);
		emotionManager.PlayFailerEmotion(getCharacterMotionType());
		SetRemainingCount();
		hitCountManager.SetHitCount(false);
	}
	/// <summary>次のマークを表示</summary>
	public void ShowNextMark()
	{
		markManager.ShowNextMark();
	}
	/// <summary>撮影判定</summary>
	public void JudgmentHitCount()
	{
		isShootingScene = true;
		StartCoroutine(shootingScene());
	}
	IEnumerator shootingScene()
	{
		// The test is strictly greater: with SuccessDecisionPoint at 2, at least 3 of the 5 shots
		// must hit.
		bool isSuccess = hitCountManager.HitCount > SuccessDecisionPoint;
		// With int bounds Random.Range excludes the upper bound, so dir is 0, 1 or 2.
		int dir = Random.Range(0, DirectionMax);
		string motionName;
		if (isSuccess)
		{
			// The success motion depends on the character's personality type. The failure motion
			// comes from a single shared table.
			var motionTable = data.SuccessMotionTable[getCharacterMotionType()];
			motionName = data.MotionNameTable[(int)motionTable.Table[dir]];
			hitCountManager.OnSuccess();
		}
		else
		{
			motionName = data.MotionNameTable[data.FailedMotionTable[dir]];
			hitCountManager.OnFailed();
		}
		// The character is slowed to IdolPause speed for the pose. The added handler restores
		// IdolBpm when the animation ends.
		spineChar.SetTimeScaleFromBPM(IdolPause);
		spineChar.SetAnimAndReserve(motionName, "idol_f", 1f);
		spineChar.OnAnimationEnd += ()=> { spineChar.SetTimeScaleFromBPM(IdolBpm); };

		yield return new WaitForSeconds(ShootingSceneWaitTime);

		SoundManager.Instance.PlaySE(SE.CameraShutter);
		if (isSuccess)
		{
			flashEffect.Play();
			flashLight.gameObject.SetActive(true);
			flashLight.Play();
		}
		yield return new WaitForSeconds(ShootingSceneWaitTime);
		isShootingScene = false;
		// isShootingScene is cleared before OnReset so the time-out check applies again. The reset
		// tween later raises OnResetEnd, which resumes showing marks.
		hitCountManager.OnReset();
	}
	private void OnResetEnd()
	{
		markManager.ShowNextMark();
	}
}
