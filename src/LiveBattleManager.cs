/*
 * Runs the live battle scene. It loads the chart named by the preparation data and uses the music
 * time as the clock. Each frame it drives the player, enemy and notes, and it fires skills,
 * countdown sounds and turn changes on set beats. The battle ends when the music finishes or
 * either HP reaches 0; showResult then plays the outcome animation, and SendResult posts the stats
 * and loads the result scene with the response and outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

/// <summary>
/// シーン頭で渡すアレ
/// </summary>
public class LiveBattleLoadParameter : ISceneLoadParameter
{
	public ResLiveBattlePreparation Data { get; private set; }

	public LiveBattleLoadParameter(ResLiveBattlePreparation data)
	{
		Data = data;
	}
}

/// <summary>
/// リザルトシーン頭で渡すアレ
/// </summary>
public class LiveBattleResultLoadParameter : ISceneLoadParameter
{
	public ResLiveBattleResult Data { get; private set; }
	public LiveBattleManager.Result Result { get; private set; }

	public LiveBattleResultLoadParameter(ResLiveBattleResult data, LiveBattleManager.Result result)
	{
		Data = data;
		Result = result;
	}
}

/// <summary>
/// メインバトルマネージャー
/// </summary>
public class LiveBattleManager : SceneBase
{
	public const int NextTurnBeat = 60;
	private const float DefaultAnimationBpm = 120;

	[SerializeField] private LiveBattleNoteManager noteManager;
	[SerializeField] private LiveBattlePlayer player;
	[SerializeField] private LiveBattlePlayer enemy;
	[SerializeField] private LiveBattleSpectrum spectrum;

	[SerializeField] private GameObject start;
	[SerializeField] private GameObject countdown;
	[SerializeField] private Text turnText;
	[SerializeField] private Animation nextTurnAnimation;

	[SerializeField] private Animation resultAnimation;

	[SerializeField] private GameObject pauseMenu;
	[SerializeField] private Button pauseButton;
	[SerializeField] private Button restartButton;
	[SerializeField] private Button finishButton;

	private LiveBattleTime time;

	private IEnumerator skillEnumerator;

	private Result result;

	private long sessionId;

	public enum Result
	{
		Win = 1,
		Lose = 2,
		Draw = 3,
	}

	protected override bool isAnimationScene { get { return true; } }

	protected override BgmID bgm { get { return BgmID.None; } }

	protected override Background background { get { return Background.None; } }

	private void Start()
	{
		onLoad();

		// Expects a LiveBattleLoadParameter; its Data supplies the session, music and both sides.
		var param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LiveBattleLoadParameter;
		var data = param.Data;
		sessionId = data.battleInfo.sessionId;
		var chart = GearbattleChartMaster.GetByPK(data.battleInfo.musicId);
		time = new LiveBattleTime(chart);

		noteManager.Initialize(time);
		player.Initialize(initTask, data.player, time);
		enemy.Initialize(initTask, data.enemy, time);
		// Every Animation, including inactive children, is scaled by chart BPM over 120: a 150 BPM
		// chart gives speed 1.25.
		GetComponentsInChildren<Animation>(true).ForEach(animation =>
		{
			foreach (AnimationState state in animation)
				state.speed = chart.Bpm / DefaultAnimationBpm;
		});

		turnText.text = "1/" + chart.MaxTurn;
		setPauseButton();

		// BGM starts only after initTask completes, and Update does nothing until sound is
		// playing.
		startTask(() =>
		{
			SoundManager.Instance.PlayBGM(chart.FileName, false);
			start.SetActive(true);
		});
	}

	private void setPauseButton()
	{
		pauseButton.onClick.AddListener(() =>
		{
			// Time scale 0 is paired with pausing the sound, and since Update runs off sound time,
			// the battle halts.
			Time.timeScale = 0;
			SoundManager.Instance.Pause();
			pauseMenu.SetActive(true);
		});
		pauseButton.AddTapSE();

		restartButton.onClick.AddListener(() =>
		{
			Time.timeScale = 1;
			SoundManager.Instance.Unpause();
			pauseMenu.SetActive(false);
		});
		restartButton.AddTapSE();

		finishButton.onClick.AddListener(() =>
		{
			BasePopUp<SimplePopup>.CreateInstance(popup =>
			{
				popup.AddTitle(null);
				popup.AddTopInformation(MessageID.LiveBattleStopConfirm);
				popup.AddButton(MessageID.ButtonLabelYes, () =>
				{
					// Finishing deals damage equal to the player's HP; invoking restart then
					// resumes sound, so the next Update sees HP 0 and shows the result.
					player.OnDamage(player.HP, false);
					restartButton.onClick.Invoke();
				}, MessageID.ButtonLabelNo, null);
			}, PopUpAlphaType.Light);
		});
		finishButton.AddTapSE();
	}

	protected override void Update()
	{
		base.Update();

		// The sound time is the clock, so nothing advances while sound is not playing, including
		// while paused.
		if (!SoundManager.Instance.IsPlaying)
			return;

		time.UpdateTime(SoundManager.Instance.Time);

		if (SoundManager.Instance.IsFinished)
		{
			showResult();
			return;
		}

		// Either side at 0 HP ends the battle, even mid-song.
		if (player.HP == 0 || enemy.HP == 0)
		{
			showResult();
			return;
		}

		player.ManualUpdate();
		enemy.ManualUpdate();
		noteManager.ManualUpdate();

		// Beat 0 creates a new skill enumerator and applies its first step; beats 4, 8 and 12 each
		// apply one more. Steps left after beat 12 never run, because beat 0 replaces the
		// enumerator.
		if (time.OnBeat)
		{
			switch (time.Beat)
			{
				case 0:
					skillEnumerator = applySkill();
					skillEnumerator.MoveNext();
					break;
				case 4:
				case 8:
				case 12:
					skillEnumerator.MoveNext();
					break;
			}

			switch (time.Beat)
			{
				// Countdown sound on beats 10, 12 and 14, with the countdown object shown at 10.
				case 10:
					countdown.SetActive(true);
					LiveBattleSE.CountDown.Play();
					break;
				case 12:
				case 14:
					LiveBattleSE.CountDown.Play();
					break;
				case 1:
					GC.Collect();
					break;
				case 60:
					// Beat 60 marks the turn change; the text shows the upcoming turn, and the
					// last turn skips the animation.
					if (!time.IsLastTurn)
					{
						nextTurnAnimation.Play();
						turnText.text = time.Turn + 1 + "/" + time.Chart.MaxTurn;
						LiveBattleSE.Change.Play();
					}
					break;
			}
		}
	}

	private void showResult()
	{
		// ReleaseTempDamage runs on both sides before HP is read, so the comparison uses HP after
		// that call.
		player.ReleaseTempDamage();
		enemy.ReleaseTempDamage();

		if (player.HP > enemy.HP)
			result = Result.Win;
		else if (player.HP < enemy.HP)
			result = Result.Lose;
		else
			result = Result.Draw;

		spectrum.Dispose();
		SoundManager.Instance.StopBGM();
		// The sound is found by the result's name, so LiveBattleSE needs members named Win, Lose
		// and Draw.
		result.ToString().ToEnum<LiveBattleSE>().Play();

		resultAnimation.gameObject.SetActive(true);
		// The animation index is the result value, 1 to 3.
		resultAnimation.Play((int)result);
	}

	/// <summary>
	/// Sends result as 1, 2 or 3 and finishTurn from the current turn; autoPerfectCount is the
	/// count for evaluation None.
	/// </summary>
	public void SendResult()
	{
		var request = SingletonBase<ApiClient>.Instance.MakeRequest<ResLiveBattleResult>(
			new StringParam<long>("sessionId", sessionId),
			new StringParam<long>("result", (long)result),
			new StringParam<long>("finishTurn", time.Turn),
			new StringParam<long>("playerHp", player.HP),
			new StringParam<long>("enemyHp", enemy.HP),
			new StringParam<long>("maxCombo", player.MaxCombo),
			new StringParam<string>("perfectCount", noteManager.GetEvaluationCountString(LiveBattleEvaluation.Perfect)),
			new StringParam<string>("badCount", noteManager.GetEvaluationCountString(LiveBattleEvaluation.Bad)),
			new StringParam<string>("missCount", noteManager.GetEvaluationCountString(LiveBattleEvaluation.Miss)),
			new StringParam<string>("autoPerfectCount", noteManager.GetEvaluationCountString(LiveBattleEvaluation.None)),
			new StringParam<long>("specialSkillCount", player.SpecialSkillInvokeCount)
		);

		request.OnSuccess += res =>
		{
			// The returned user status is copied into local player state before the result scene
			// loads.
			Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
			var p = new LiveBattleResultLoadParameter(res, result);
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveBattleResult, p, false, false);
		};

		StartCoroutine(request.Connect());
	}

	private IEnumerator applySkill()
	{
		// Skills for both sides are selected once per enumerator. For each group i, the player's
		// group i is applied, then the enemy's group i, one skill per MoveNext; enemySkills needs
		// at least as many groups as playerSkills.
		var playerSkills = player.SelectSkills();
		var enemySkills = enemy.SelectSkills();

		for (int i = 0; i < playerSkills.Length; i++)
		{
			for (int j = 0; j < playerSkills[i].Count; j++)
			{
				player.ApplySkill(playerSkills[i][j]);
				yield return null;
			}

			for (int j = 0; j < enemySkills[i].Count; j++)
			{
				enemy.ApplySkill(enemySkills[i][j]);
				yield return null;
			}
		}
	}

	#region 特殊・シーンイベント

	private void onLoad()
	{
		// Frame rate is set from NextTurnBeat (60) and the ticker is turned off; OnDestroy
		// restores 30 and the ticker.
		Application.targetFrameRate = NextTurnBeat;
		Ticker.IsEnabled = false;
	}

	private void OnDestroy()
	{
		Application.targetFrameRate = 30;
		Ticker.IsEnabled = true;

		SoundManager.Instance.UnLoadCue(CueSheet.LiveBattle);
		AnimationExtension.ClearCache();
	}

	private void OnApplicationPause(bool isPausing)
	{
		// On resume with sound still playing, the pause button's handler runs and opens the pause
		// menu.
		if (!isPausing && SoundManager.Instance.IsPlaying)
			pauseButton.onClick.Invoke();
	}

	#endregion
}
