/*
 * Runs one rhythm-game live from loading to leaving the scene. Start builds a TaskQueue that loads
 * the config and chart JSON, the background and the per-mode setup, and its last step fades in and
 * starts the music once the start overlay ends. Update then drives notes, input, effects and the
 * background from the sound time. Note evaluations feed score, HP, combo and panic-tune effects.
 * When the song ends, a finish overlay leads to either calibration handling or a result request,
 * and MoveScene restores default settings before changing scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public partial class LiveStageManager : MonoBehaviour
{
	/// <summary>
	/// Same value as the literal 98 used for the chart number in Start when IsTest.
	/// </summary>
	public const int TestMusicID = 98;
	public const int LiveStageFps = 60;

	[SerializeField]
	private HPManager hpManager;

	[SerializeField]
	private ScoreManager scoreManager;

	[SerializeField]
	private SistersTimeManager sistersTimeManager;

	[SerializeField]
	private LiveStageUnitManager unitManager;

	[SerializeField]
	private NotesContainer notesContainer;

	[SerializeField]
	private Note noteBase;

	[SerializeField]
	private TapButton tapButton;

	[SerializeField]
	private SsSprite pauseButton;

	[SerializeField]
	private SsAnimation pauseDataDeactive;

	[SerializeField]
	private PauseMenu pauseMenu;

	[SerializeField]
	private GameObject noteLine;

	[SerializeField]
	private HitItem[] hitItems;

	[SerializeField]
	private GameObject testLiveFinishButton;

	[SerializeField]
	private RawImage[] panicTuneNameLabels;

	[SerializeField]
	private Image damageRateInt;

	[SerializeField]
	private Image damageRateDecimal;

	[SerializeField]
	private Sprite[] damageRateSprites;

	[SerializeField]
	private GameObject panicTuneTitleLabel;

	[SerializeField]
	private SsSprite overlayAnime;

	[SerializeField]
	private SsAnimation[] overlayDatas;

	[SerializeField]
	private LiveStageFade fader;

	[SerializeField]
	private GameObject[] laneObjects;

	[SerializeField]
	private SsSprite bgSsSprite;

	[SerializeField]
	private Shader[] ssShaders;

	[SerializeField]
	private CriManaMovieControllerForUI bgCri;

	private LevelData levelData;

	private NoteManager noteManager;

	private EffectManager effectManager;

	private SoundManager soundManager;

	private InputManager inputManager;

	private bool isStarted;

	/// <summary>
	/// Deferred LINQ query over Data.unitMemberList, evaluated again on each enumeration; it is
	/// only assigned on the non-test path.
	/// </summary>
	private IEnumerable<int> charaIds;

	private SsAnimation[] bgDatas;

	/// <summary>
	/// Real-time deadline set by playFinishAnimation; checkPlayingFinishSE holds the scene change
	/// until it passes.
	/// </summary>
	private float finishSEWaitTime;

	/// <summary>
	/// Background frames per second of song time, bgFramePerMeasure divided by MeasureTime; it
	/// stays 0 on test paths, so the background frame stays at 0 there.
	/// </summary>
	private float animationSpeed;

	/// <summary>
	/// Song time of the last ChangeBG, so the new animation's frame counts from zero.
	/// </summary>
	private float bgChangeTime;

	/// <summary>
	/// Set while the full-combo animation plays so that Update does not start the finish overlay
	/// over it.
	/// </summary>
	private bool isPlayingFullCombo;

	/// <summary>
	/// Song position the BGM and background movie start from, so a saved, interrupted live can
	/// resume.
	/// </summary>
	private float startTime;

	/// <summary>
	/// Timing offsets reported through AddGap; their average becomes the calibration result in
	/// finishTest.
	/// </summary>
	private List<float> gapList = new List<float>();

	/// <summary>
	/// Matches the literal 3 subtracted from the saved song time in Start.
	/// </summary>
	private const float StartTimeOffset = 3f;

	public LiveType Type { get; private set; }

	public bool IsTest
	{
		get
		{
			return Type == LiveType.Test || Type == LiveType.Calibration;
		}
	}

	public float Calibration { get; private set; }

	public ResLiveStageStart Data { get; private set; }

	private const float FinishSEWaitTime = 4f;

	private const int OldVersionID = 30;

	/// <summary>
	/// Matches the literal 4 that finishTest uses as the minimum number of gaps for a calibration
	/// to succeed.
	/// </summary>
	private const int CalibrationAcceptCount = 4;

	private void Start()
	{
		LiveStageLoadParameter loadParameter = SceneManager.Instance.LoadParameter as LiveStageLoadParameter;
		Data = loadParameter.Data;
		Type = loadParameter.Type;
		soundManager = SoundManager.Instance;
		TaskQueue queue = new TaskQueue();
		ConfigSignature sig = new ConfigSignature(queue);
		sig.EnqueueLoadJson<LiveStageConfig>(() => "LiveStageConfig");
		ChartJson chartData = null;
		// Formats the ID as two digits, e.g. music 7 gives chart "M07" and background "m07"; test
		// types always use 98.
		string musicId = ((!IsTest) ? Data.musicId : 98L).ToString("00");
		string chartFileName = "M" + musicId;
		sig.EnqueueLoadJson(() => chartFileName, delegate(ChartJson json)
		{
			// Normal lives pick the level list by difficulty minus one; test types index it by the
			// LiveType value.
			int num = ((!IsTest) ? ((int)(Data.difficulty - 1)) : ((int)Type));
			chartData = json;
			levelData = json.levelList[num];
			levelData.Initialize(json.bpm);
			noteManager = new NoteManager(levelData, noteBase, num, Type == LiveType.Calibration);
		});
		// Resumes 3 seconds before the saved song time, clamped at 0; a saved time of 10 gives 7,
		// and a saved time of 2 gives 0.
		startTime = Mathf.Max(0f, LiveStagePlayStatus.Instance.SongTime - 3f);
		// Enqueued after the chart load so that chartData.bgType is already set when this step
		// runs.
		queue.Enqueue(delegate
		{
			loadBg(chartData.bgType, "m" + musicId, queue.Next);
		});
		pauseMenu.Initialize(IsTest);
		inputManager = new InputManager(pauseButton.transform.position);
		if (IsTest)
		{
			initializeForTest(queue);
		}
		else
		{
			initializeForNormal(queue, sig);
		}
		queue.Enqueue(delegate
		{
			soundManager.LoadCue(CueSheet.LiveSE);
			// Converts the stored integer offset into seconds with calibrationDelta; the Test type
			// always plays with no offset.
			Calibration = ((Type != LiveType.Test) ? ((float)loadParameter.Calibration * LiveStageConfig.Instance.calibrationDelta) : 0f);
			overlayAnime.SetHideOnFinished();
			// The stage settings are applied and the loader object is removed while the screen is
			// fully white, so neither change is visible.
			fader.WhiteOut(delegate
			{
				setLiveStageSettings();
				UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<LiveStageLoader>().gameObject);
				InputBlocker.Instance.ForceRelease();
				fader.WhiteIn(delegate
				{
					PlayOverlay(OverlayType.Start, delegate
					{
						// Time scale and playback only start after the start overlay, and
						// isStarted gates all of Update's gameplay work until then.
						Time.timeScale = 1f;
						soundManager.PlayBGM(chartData.acb, false, startTime);
						isStarted = true;
						if (bgCri != null)
						{
							((CriManaMovieMaterial)bgCri).Pause(false);
						}
					});
				});
			});
			// Collecting, waiting for finalizers and collecting again also frees objects that were
			// only released by their finalizers.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			// Once loading is done, any saved interrupted-live state has been consumed and is
			// removed.
			if (!IsTest)
			{
				SaveManager.DeleteKey(SaveKey.liveStageStatus);
				SaveManager.Save();
			}
		});
		queue.Start();
	}

	private void loadBg(int bgType, string fileName, Action onFinish)
	{
		if (bgType == 1)
		{
			if (MoviePlayer.IsSupported)
			{
				((CriManaMovieMaterial)bgCri).moviePath = ResourceManager.Instance.GetFilePath(fileName + ".enc");
				((CriManaMovieMaterial)bgCri).player.SetSeekPosition((int)(23.976f * startTime));
				((Behaviour)bgCri).enabled = true;
				((CriManaMovieMaterial)bgCri).Pause(true);
			}
			else
			{
				// Without movie support, the movie component is removed and a still image fills
				// the same Image. onFinish runs without waiting for the texture.
				Image img = ((Component)bgCri).GetComponent<Image>();
				UnityEngine.Object.Destroy(bgCri);
				ResourceManager.Instance.LoadTexture(fileName + ".jpg", delegate(Texture2D tex)
				{
					img.sprite = tex.ToSprite(null);
				});
			}
			// Movie backgrounds remove the sprite background, so later null checks on bgSsSprite
			// skip the frame and ChangeBG updates.
			UnityEngine.Object.Destroy(((Component)bgSsSprite).gameObject);
			onFinish();
			return;
		}
		BundleManager.Instance.Load(fileName, delegate(AssetBundle ab)
		{
			if (ab == null)
			{
				// A missing bundle leaves an empty animation list, so ChangeBG finds no match.
				bgDatas = new SsAnimation[0];
				onFinish();
			}
			else
			{
				ab.LoadAllAssets<Material>().ForEach(delegate(Material m)
				{
					// Swaps each bundle material's shader for the serialized shader with the same
					// name; LINQ First throws if no shader matches.
					m.shader = ssShaders.First((Shader s) => s.name == m.shader.name);
				});
				ssShaders = null;
				bgDatas = ab.LoadAllAssets<SsAnimation>();
				// The first animation in name order becomes the initial background, played once.
				bgSsSprite.Animation = bgDatas.OrderBy((SsAnimation x) => x.name).FirstOrDefault();
				bgSsSprite.PlayCount = 1;
				onFinish();
			}
		});
		// Runs right after the load is requested, so non-movie backgrounds always lose the movie
		// object.
		UnityEngine.Object.Destroy(((Component)bgCri).gameObject);
	}

	private void initializeForTest(TaskQueue queue)
	{
		// Test types drop the score, HP, unit, sisters-time and panic-tune UI entirely.
		UnityEngine.Object.Destroy(((Component)scoreManager).gameObject);
		UnityEngine.Object.Destroy(((Component)hpManager).gameObject);
		UnityEngine.Object.Destroy(((Component)unitManager).gameObject);
		UnityEngine.Object.Destroy(((Component)sistersTimeManager).gameObject);
		UnityEngine.Object.Destroy(((Component)panicTuneTitleLabel.transform.parent).gameObject);
		if (Type == LiveType.Test)
		{
			UnityEngine.Object.Destroy(noteLine.gameObject);
			tapButton.DeleteLeft();
			// Moves the note visuals far out of view for the Test type, which only measures tap
			// timing.
			noteBase.transform.parent.AddLocalPositionY(10000f);
			queue.Enqueue(delegate
			{
				// The attention popup gets the time from one measure before the first note.
				float time = noteManager.FirstHitTime - levelData.MeasureTime;
				CalibrationAttention.Show(base.transform, time, queue.Next);
			});
		}
	}

	private void initializeForNormal(TaskQueue queue, ConfigSignature sig)
	{
		// Distinct non-zero character IDs of the unit; each gets its general cue sheet loaded now
		// and unloaded in MoveScene.
		charaIds = from m in Data.unitMemberList.Select((UnitMember m) => m.CharaId).Distinct()
			where m != 0
			select m;
		charaIds.ForEach(delegate(int i)
		{
			soundManager.LoadCue(CueSheet.general, i);
		});
		Data.unitMemberList.ForEach(delegate(UnitMember m)
		{
			m.LoadLiveStageTextures(queue);
		});
		queue.Enqueue(delegate
		{
			unitManager.Initialize(Data, noteManager);
			hpManager.Initialize((int)Data.unitTotalTension);
			scoreManager.Initialize(levelData.targetScore);
			effectManager = new EffectManager(levelData, this, unitManager);
			// E.g. 8 frames per measure and a 2-second measure give 4 background frames per
			// second.
			animationSpeed = LiveStageConfig.Instance.bgFramePerMeasure / levelData.MeasureTime;
			tapButton.SetSpeed(animationSpeed);
			queue.Next();
		});
		if (Type == LiveType.Pvp)
		{
			pauseButton.Animation = pauseDataDeactive;
		}
		UnityEngine.Object.Destroy(testLiveFinishButton);
		LiveStagePlayStatus instance = LiveStagePlayStatus.Instance;
		// Outside NextNumberLive, a first panic tune with effect ID 0 means none is active. The
		// panel is removed, and the return also skips the damage-rate and lane steps.
		if (Type != LiveType.NextNumberLive && instance.PanicTunes[0].effectId == 0L)
		{
			UnityEngine.Object.Destroy(((Component)panicTuneTitleLabel.transform.parent).gameObject);
			return;
		}
		int num = Mathf.Min(instance.PanicTunes.Length, panicTuneNameLabels.Length);
		for (int i = 0; i < num; i++)
		{
			// Labels fill from the end: tune 0 goes into the last label.
			RawImage label = panicTuneNameLabels[num - i - 1];
			queue.EnqueueLoadTexture(instance.PanicTunes[i].GetFileName(), delegate(Texture2D tex)
			{
				((Component)label).gameObject.SetActive(true);
				label.texture = tex;
				label.SetNativeSize();
			});
		}
		if (Type == LiveType.NextNumberLive)
		{
			damageRateInt.sprite = damageRateSprites[(int)instance.DamageRate];
			// Shows one digit and one decimal, e.g. a rate of 1.5 uses sprites 1 and 5.
			damageRateDecimal.sprite = damageRateSprites[Mathf.RoundToInt(instance.DamageRate * 10f) % 10];
		}
		else
		{
			// The title label appears only when exactly one tune name is shown.
			panicTuneTitleLabel.SetActive(num == 1);
			UnityEngine.Object.Destroy(((Component)((Component)damageRateInt).transform.parent).gameObject);
		}
		if (instance.GetPanicTune(PanicTuneType.NoLane) != null)
		{
			laneObjects.ForEach(UnityEngine.Object.Destroy);
		}
	}

	private void Update()
	{
		// Nothing happens while the sound is not playing, which also freezes gameplay during
		// pauses and after the song finishes.
		if (!soundManager.IsPlaying)
		{
			return;
		}
		if (isStarted)
		{
			inputManager.UpdateState();
			if (inputManager.PauseStart)
			{
				if (IsTest)
				{
					isStarted = false;
					soundManager.PlaySE(SE.ButtonTap);
					// In test types the pause button ends the session instead of opening the menu;
					// PvP opens no menu.
					finishTest();
				}
				else if (Type == LiveType.Normal || Type == LiveType.NextNumberLive)
				{
					soundManager.PlaySE(SE.ButtonTap);
					pauseMenu.Show();
				}
			}
			if (!IsTest)
			{
				effectManager.Update(soundManager.Time);
			}
			noteManager.Update(soundManager.Time, inputManager);
			tapButton.UpdateState(inputManager, noteManager.IsAddEvaluation);
			if (soundManager.IsFinished)
			{
				soundManager.Pause();
				// If the full-combo animation is still running, its finish handler starts the
				// finish overlay instead.
				if (!isPlayingFullCombo)
				{
					playFinishAnimation();
				}
			}
			if (bgSsSprite != null)
			{
				bgSsSprite.AnimFrame = (soundManager.Time - bgChangeTime) * animationSpeed;
			}
			PanicTune panicTune = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.Rhythmical);
			if (panicTune != null)
			{
				// Phase within the current beat from 0 to 1. With param 0.2, notes are 1.2 at the
				// beat and 0.8 halfway through it.
				float num = soundManager.Time % levelData.BeatTime / levelData.BeatTime;
				notesContainer.NoteSize = panicTune.param * Mathf.Cos(Mathf.PI * 2f * num) + 1f;
			}
		}
	}

	public void OnEvaluated(NoteData data, Evaluation evaluation)
	{
		// The Test type only collects gaps; Calibration skips scoring but still plays the hit item
		// without a score.
		if (Type == LiveType.Test)
		{
			return;
		}
		if (!IsTest)
		{
			sistersTimeManager.AddPoint(evaluation);
			// The extra base score applies while sisters time is in its extra state.
			int baseScore = ((!sistersTimeManager.IsExtra) ? unitManager.NowBaseScore : unitManager.NowExBaseScore);
			scoreManager.Calculate(data, evaluation, baseScore);
			hpManager.UpdateHP(evaluation);
			// Triggers when the combo record reaches noteManager.MaxCombo; the prefab's finish
			// handler starts the finish overlay if the music has already stopped.
			if (noteManager.MaxCombo == scoreManager.MaxCombo.Value)
			{
				scoreManager.SetFullCombo();
				isPlayingFullCombo = true;
				ResourceManager.Instance.InstantiatePrefab("FullCombo", delegate(SsSprite anime)
				{
					soundManager.PlaySE("InGameSE_FullCombo");
					anime.AnimationFinished += delegate
					{
						if (!soundManager.IsPlaying)
						{
							playFinishAnimation();
						}
						isPlayingFullCombo = false;
					};
				});
			}
			PanicTune panicTune = LiveStagePlayStatus.Instance.GetPanicTune(PanicTuneType.Balloon);
			if (panicTune != null)
			{
				// Notes grow with the combo, e.g. combo 10 with param 0.05 gives size 1.5.
				notesContainer.NoteSize = (float)scoreManager.NowCombo.Value * panicTune.param + 1f;
			}
		}
		hitItems[(int)data.Pos].Play(evaluation, scoreManager.NowTapScore, !IsTest);
	}

	public void AddGap(float gap)
	{
		gapList.Add(gap);
		// Reports the running average of all gaps, which is the same value finishTest uses.
		DebugPanel.SetLiveStageGap(gapList.Average());
	}

	public void ChangeBG(EffectData data)
	{
		if (!(bgSsSprite == null))
		{
			string name = data.MetaData + "_ssa";
			bgSsSprite.Animation = bgDatas.FirstOrDefault((SsAnimation d) => d.name == name);
			// Keeps the effect's hit time so that Update counts the new animation's frames from
			// this point.
			bgChangeTime = data.HitTime;
		}
	}

	public void PlayOverlay(OverlayType type, Action onFinish)
	{
		pauseMenu.Pause();
		overlayAnime.Animation = overlayDatas[(int)type];
		// Assigning instead of adding replaces the previous overlay's handler, so only the latest
		// onFinish runs.
		overlayAnime.AnimationFinished = delegate
		{
			onFinish();
		};
		overlayAnime.SimpleReplay();
	}

	private void playFinishAnimation()
	{
		// Test types go back through finishTest; other types send the result.
		PlayOverlay(OverlayType.Finish, (!IsTest) ? new Action(sendResult) : new Action(finishTest));
		// Uses real time, so the 4-second wait is unaffected by Time.timeScale.
		finishSEWaitTime = Time.realtimeSinceStartup + 4f;
		soundManager.PlaySE("InGameSE_InGameFinish");
	}

	private void finishTest()
	{
		if (Type == LiveType.Test)
		{
			OptionLoadParameter optionLoadParameter = SceneManager.Instance.BackParameter as OptionLoadParameter;
			if (optionLoadParameter == null)
			{
				// When the back parameter is a unit-select parameter, the option parameter is
				// taken from inside it.
				optionLoadParameter = (SceneManager.Instance.BackParameter as LiveStageUnitSelectLoadParameter).OptionLoadParameter;
			}
			if (gapList.Count >= 4)
			{
				optionLoadParameter.Result = MessageID.CalibrationSuccess;
				// Negated average gap in calibration steps, truncated, e.g. an average of 0.05
				// with delta 0.025 stores -2.
				optionLoadParameter.Option.LiveStage.Calibration = -(int)(gapList.Average() / LiveStageConfig.Instance.calibrationDelta);
			}
			else
			{
				optionLoadParameter.Result = MessageID.CalibrationFailed;
			}
		}
		Time.timeScale = 1f;
		fader.WhiteOut(delegate
		{
			setDefaultSettings();
			soundManager.UnLoadCue(CueSheet.LiveSE);
			SceneManager.Instance.Back();
		});
	}

	private void sendResult()
	{
		// Re-checks the full combo so the result reflects it even if the last evaluation's check
		// was not reached.
		if (noteManager.MaxCombo == scoreManager.MaxCombo.Value)
		{
			scoreManager.SetFullCombo();
		}
		if (Type == LiveType.Normal)
		{
			// Normal lives pick the result API type from the chart category kept in the session.
			switch (Player.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart).Category)
			{
			case ChartCategory.MultiPanic:
				sendNormalResult<ResMultiPanicLiveResult>();
				break;
			case ChartCategory.CardLimited:
				sendNormalResult<ResCardLimitedLiveResult>();
				break;
			default:
				sendNormalResult<ResLiveStageResult>();
				break;
			}
			return;
		}
		if (Type == LiveType.Pvp)
		{
			long sessionId = Player.Instance.GetSession<long>(SessionKey.PvpSessionId);
			// The PvP result scene receives a factory that builds the result parameters with the
			// session ID added.
			PvpResultLoadParameter param = new PvpResultLoadParameter(Data.unitMemberList, scoreManager, delegate
			{
				DefaultParam defaultParam = createResultParam();
				defaultParam.AddParam(new StringParam<long>("SessionId", sessionId));
				return defaultParam;
			});
			MoveScene(Scene.PvpResult, param);
		}
		else
		{
			if (Type == LiveType.NextNumberLive)
			{
				sendNormalResult<ResNextNumberLiveResult>();
			}
		}
	}

	private DefaultParam createResultParam()
	{
		// The plain judgement counts are sent as noteJudgeList.
		int[] param = scoreManager.Evaluations.Select((SaltedInt e) => e.Value).ToArray();
		DefaultParam defaultParam = new DefaultParam();
		defaultParam.AddParam(new StringParam<long>("playId", Data.playId));
		defaultParam.AddParam(new StringParam<long>("result", 1L));
		defaultParam.AddParam(new StringParam<long>("score", scoreManager.NowScore.Value));
		defaultParam.AddParam(new StringParam<long>("maxCombo", scoreManager.MaxCombo.Value));
		defaultParam.AddParam(new StringParam<long>("totalCombo", 0L));
		defaultParam.AddParam(new ListParam<int>("noteJudgeList", param));
		defaultParam.AddParam(new StringParam<long>("countNote", 0L));
		defaultParam.AddParam(new StringParam<long>("getEventNote", 0L));
		defaultParam.AddParam(new StringParam<long>("selectPanicTuneId", LiveStagePlayStatus.Instance.PanicTunes[0].effectId));
		return defaultParam;
	}

	public void MoveScene(Scene scene = Scene.None, ISceneLoadParameter param = null)
	{
		Time.timeScale = 1f;
		fader.WhiteOut(delegate
		{
			// The scene change waits behind the white fade until the finish SE deadline passes.
			StartCoroutine(checkPlayingFinishSE(delegate
			{
				setDefaultSettings();
				charaIds.ForEach(delegate(int id)
				{
					soundManager.UnLoadCue(CueSheet.general, id);
				});
				soundManager.UnLoadCue(CueSheet.LiveSE);
				if (scene != Scene.None)
				{
					SceneManager.Instance.LoadScene(scene, param);
				}
				else
				{
					// Scene.None returns to the mode's top screen given by getBackScene.
					SceneManager.Instance.BackTo(getBackScene());
				}
			}));
		});
	}

	private Scene getBackScene()
	{
		switch (Type)
		{
		case LiveType.Pvp:
			return Scene.PvpTop;
		case LiveType.NextNumberLive:
			return Scene.NextNumberLiveTop;
		default:
			return Scene.SongSelect;
		}
	}

	public void DeleteSession()
	{
		Player.Instance.DeleteSession(SessionKey.LiveStageChart);
		Player.Instance.DeleteSession(SessionKey.LiveStageGuest);
		Player.Instance.DeleteSession(SessionKey.LiveStageUnit);
		Player.Instance.DeleteSession(SessionKey.LiveStagePanicTune);
	}

	private IEnumerator checkPlayingFinishSE(Action callback)
	{
		while (finishSEWaitTime > Time.realtimeSinceStartup)
		{
			yield return null;
		}
		callback();
	}

	private void OnApplicationPause(bool isPausing)
	{
		if (isPausing)
		{
			// Only Normal and NextNumberLive lives with HP left save a resumable state.
			if ((Type != LiveType.Normal && Type != LiveType.NextNumberLive) || hpManager.HP <= 0)
			{
				return;
			}
			LiveStagePlayStatus instance = LiveStagePlayStatus.Instance;
			// The saved song time only moves forward.
			if (soundManager.Time > instance.SongTime)
			{
				instance.SongTime = soundManager.Time;
			}
			// Score values are stored in salted form together with the current salt.
			instance.Salt = SaltedInt.Salt;
			instance.Score = scoreManager.NowScore.SaltedValue;
			instance.NowCombo = scoreManager.NowCombo.SaltedValue;
			instance.MaxCombo = scoreManager.MaxCombo.SaltedValue;
			instance.HP = hpManager.HP;
			instance.IsExtra = sistersTimeManager.IsExtra;
			instance.SistersPoint = sistersTimeManager.Point;
			instance.Evaluations = scoreManager.Evaluations.Select((SaltedInt e) => e.SaltedValue).ToArray();
			int activeLongCount = noteManager.ActiveLongCount;
			if (activeLongCount > 0)
			{
				instance.NowCombo = instance.Salt;
				// Long notes still being held are taken off the evaluation entry at index 5.
				instance.Evaluations[5] -= activeLongCount;
			}
			instance.Save();
		}
		else
		{
			// On resume the saved state is deleted, so it only survives if the app ends while
			// backgrounded.
			if (!IsTest)
			{
				SaveManager.DeleteKey(SaveKey.liveStageStatus);
				SaveManager.Save();
			}
			if (soundManager.IsPlaying)
			{
				pauseMenu.Show();
			}
		}
	}

	private void setLiveStageSettings()
	{
		// Live settings: 60 fps, ticker off, low resolution, live volumes. setDefaultSettings
		// reverses each of these and runs on every exit path.
		UnityEngine.Application.targetFrameRate = 60;
		Ticker.IsEnabled = false;
		ScreenManager.SetLowResolution();
		TouchSwipeEffect.Instance.Hide();
		LiveStageOption option = Player.Instance.Option.LiveStage;
		SoundManager.Instance.SetVolume(option.Volume, option.SEVolume, option.VoiceVolume, -1f);
	}

	private void setDefaultSettings()
	{
		UnityEngine.Application.targetFrameRate = 30;
		Ticker.IsEnabled = true;
		ScreenManager.SetResolution(1f);
		TouchSwipeEffect.Instance.Show();
		SoundOption option = Player.Instance.Option.Sound;
		SoundManager.Instance.SetVolume(option.BgmVolume, option.SEVolume, option.VoiceVolume, -1f);
	}

	/// <summary>
	/// Sends the computed result (createResultParam) to T's API; the answer leads to the result
	/// scene. A server error, after its popup, leaves the live as retiring does.
	/// </summary>
	private void sendNormalResult<T>() where T : ResLiveStageResult
	{
		Request<T> request = ApiClient.Instance.MakeRequest<T>(createResultParam());
		request.DoRetry = true;
		request.OnSuccess += onResultReceived;
		request.OnError += delegate
		{
			DeleteSession();
			MoveScene(Scene.None);
		};
		StartCoroutine(request.Connect());
	}

	private void onResultReceived<T>(T res) where T : ResLiveStageResult
	{
		LiveStageResultLoadParameter param = new LiveStageResultLoadParameter(Data.unitMemberList, scoreManager, res);
		MoveScene(Scene.LiveStageResult, param);
	}
}
/// <summary>
/// Carries the live type, calibration offset and start response from the previous scene into Start.
/// </summary>
public class LiveStageLoadParameter : ISceneLoadParameter
{
	public LiveType Type { get; private set; }

	public int Calibration { get; private set; }

	public ResLiveStageStart Data { get; private set; }

	public LiveStageLoadParameter(ResLiveStageStart data, LiveType type = LiveType.Normal)
	{
		Type = type;
		Calibration = Player.Instance.Option.LiveStage.Calibration;
		Data = data;
	}

	/// <summary>
	/// Used for test types: Data stays null, and Start reads Data only when IsTest is false.
	/// </summary>
	public LiveStageLoadParameter(LiveType type, int calibration)
	{
		Type = type;
		Calibration = calibration;
		LiveStagePlayStatus liveStagePlayStatus = new LiveStagePlayStatus();
		liveStagePlayStatus.PanicTunes = PanicTune.Dummy;
	}
}
/// <summary>
/// Counts Bad and every evaluation ordered after it as keeping the combo connected.
/// </summary>
public static class EvaluationExtension
{
	public static bool IsConnected(this Evaluation self)
	{
		return self >= Evaluation.Bad;
	}
}
