/*
 * Plays the result sequence after a private lesson. Start takes the before and after statuses
 * (indexes 0 and 1), adds any new ornaments, updates the character's effect state and first shows
 * the before-lesson values. It then fills animationTask with phases in call order: frame-in,
 * tension slots, experience gauge, total level-up, rewards and the tap button. Most steps wait for
 * animationTask.Next from an animation callback, a coroutine finish or a reward popup. The queue
 * starts only after the spine character has loaded and startTask has finished. The tap button goes
 * back to the previous scene.
 */
using UnityEngine;
using Mellarix;
using Mellarix.Model;
using NetworkModel;

using Network = NetworkManager;
using ABtask = ABAssetTaskManager;

#pragma warning disable 108

public class PrivateLessonResultManager : SceneBase
{
	const int IndexBeforeLesson = 0;
	const int IndexAfterLesson = 1;

	const float SpineCharScale = 120f;
	const string SpineName = "spine_";
	const string SpineCustomName = "spine_att_0001_";

	const float LevelUpAnimationDuration = 1.5f;
	/// <summary>
	/// Clip index played on the last filled tension slot once its fill animation ends.
	/// </summary>
	const int TensionRoopAnimationIndex = 1;

	const float PopupLineSpacing = .7f;

	[SerializeField]
	PrivateLessonScorePanel scorePanel = default;

	[SerializeField]
	UnityEngine.UI.Text characterNameText = default;

	[SerializeField]
	IngCommonData commonData = default;

	[SerializeField]
	PrivateLessonBlinker tensionUp = default;
	[SerializeField]
	PrivateLessonBlinker expUp = default;

	[SerializeField]
	GameObject tapToNextLabel = default;

	[SerializeField]
	UnityEngine.UI.Button tapToNextButton = default;

	[SerializeField]
	Animation AllObjectInAnimation = default;

	[SerializeField]
	AnimationCallback AllObjectInAnimationCallback = default;

	[SerializeField]
	Animation[] tensionAnimation = default;

	[SerializeField]
	AnimationCallback[] tensionUpInAnimationCallbacks = default;

	[SerializeField]
	AnimationCallback levelUpFlashCallback = default;

	[SerializeField]
	Animation levelUpFlashAnimation = default;

	[SerializeField]
	SsSprite ingTotalLevelUpAnimation = default;

	[SerializeField]
	SpineController spineChar = default;

	/// <summary>
	/// Spine motion names; MotionAnimationIndexTable stores positions in this array.
	/// </summary>
	readonly string[] MotionAnimationTable = new string[]
	{
		"result_01_01",
		"result_01_02",
		"result_01_03",
		"result_01_03_endless",
		"result_02_01",
		"result_02_01_endless",
		"result_02_02",
		"result_02_02_endless",
		"result_02_03",
		"result_02_03_endless",
		"result_03_01",
		"result_03_01_endless",
		"result_03_02",
		"result_03_02_endless",
		"result_03_03",
		"result_03_03_endless",
		"idol_f"
	};

	/// <summary>
	/// Indexed by [personality, rank - 1, clip]: clip 0 plays first and clip 1 follows. For
	/// personality 1 and rank 1 the entry {8, 9} gives "result_02_03" then "result_02_03_endless".
	/// Personality must be 0–2 and rank 1–3.
	/// </summary>
	readonly int[,,] MotionAnimationIndexTable = new int[3, 3, 2]
	{
		{
			{  2,  3 },
			{  1,  1 },
			{  0,  0 }
		},
		{
			{  8,  9 },
			{  6,  7 },
			{  4,  5 }
		},
		{
			{ 14, 15 },
			{ 12, 13 },
			{ 10, 11 }
		}
	};

	NetworkModel.IngStatusForTrainingResult beforeLessonStatus;
	NetworkModel.IngStatusForTrainingResult afterLessonStatus;
	PrivateLessonResultLoadParameter loadParameter;
	CharacterMaster character;

	TaskQueue animationTask = new TaskQueue();

	protected override bool isAnimationScene
	{
		get { return true; }
	}

	protected override Background background
	{
		get { return Background.PrivateLessonGame; }
	}

	void Start()
	{
		// Start assumes the scene was loaded with a PrivateLessonResultLoadParameter; without one
		// the next line throws.
		loadParameter = SceneManager.Instance.LoadParameter as PrivateLessonResultLoadParameter;
		beforeLessonStatus = loadParameter.Res.ingStatusForTrainingResultList[IndexBeforeLesson];
		afterLessonStatus = loadParameter.Res.ingStatusForTrainingResultList[IndexAfterLesson];

		character = CharacterMaster.GetByPK(loadParameter.Config.CharacterId);

		if (loadParameter.Res.userOrnamentList != null)
        {
		    Player.Instance.AddOrnament(loadParameter.Res.userOrnamentList);
        }
		character.IngEffect.UpdateLevelEffect(afterLessonStatus.ingLevel);
		// Tension counts as maxed at 100 or more.
		character.IngEffect.IsTensionMax = afterLessonStatus.tension >= 100;

		scorePanel.SetData(loadParameter.Config);
		characterNameText.text = character.CharacterName;

		// Shows the before-lesson values so the later phases can animate up to the after-lesson
		// values.
		commonData.SetData(beforeLessonStatus.ingLevel, beforeLessonStatus.ingPoint, beforeLessonStatus.tension);

		// The call order sets the queue order of the phases.
		setFrameInPhase();
		setTensionUpPhase();
		setExpUpPhase();
		setIngTotalLevelUpPhase();
		setRewardPhase();
		setTapPhase();

		loadSpineCharacter(loadParameter.Config.CharacterId, () =>
		{
			spineChar.InitializeChar("idol_f", SpineCharScale);
			startTask(() => animationTask.Start());
		});
	}

	private void setFrameInPhase()
	{
		AllObjectInAnimationCallback.OnTrigger += () => SoundManager.Instance.PlaySE(SE.LevelUp);
		// The frame-in step has no Next of its own; this finish handler sets the spine motion and
		// advances.
		AllObjectInAnimationCallback.OnFinish += () =>
		{
			setSpineAnimation(getCharacterMotionType(loadParameter.Config.CharacterId), loadParameter.Config.Rank);
			animationTask.Next();
		};

		animationTask.Enqueue(() => AllObjectInAnimation.Play());
	}

	private void setTensionUpPhase()
	{
		// Slot counts
		var beforeCount = commonData.GetTensionCoverCountFromPercent(beforeLessonStatus.tension);
		var afterCount = commonData.GetTensionCoverCountFromPercent(afterLessonStatus.tension);

		// When all three slots were already filled before the lesson, no tension step is queued.
		// The third slot plays its loop clip when the frame-in animation triggers.
		if (beforeCount == 3)
		{
			AllObjectInAnimationCallback.OnTrigger += () =>
			{
				tensionAnimation[2].gameObject.SetActive(true);
				tensionAnimation[2].Play(1);
			};
			return;
		}

		if (afterCount - beforeCount <= 0) return;

		// Appear Tension Up label.
		animationTask.Enqueue(() =>
		{
			tensionUp.gameObject.SetActive(true);
			animationTask.Next();
		});

		// One step per newly filled slot. For 1 before and 3 after, slots 1 and 2 animate in turn,
		// each advancing from its OnFinish.
		for (var count = beforeCount; count < afterCount; count++)
		{
			setTensionSlotAnimation(count);
		}

		var lastIndex = afterCount - 1;
		setTensionSlotRoopAnimation(lastIndex);

		// Plays the extra sound only when the third slot gets filled.
		if (lastIndex == 2)
			tensionUpInAnimationCallbacks[lastIndex].OnTrigger += () => SoundManager.Instance.PlaySE(SE.ItemProduceGetSkill);
	}

	private void setTensionSlotAnimation(int count)
	{
		// The step itself does not call Next, so the queue waits for this slot's fill animation to
		// finish.
		tensionUpInAnimationCallbacks[count].OnFinish += animationTask.Next;

		animationTask.Enqueue(() =>
		{
			commonData.EnableTensionCover(count);
			tensionAnimation[count].gameObject.SetActive(true);
			tensionAnimation[count].PlayDefault();
			SoundManager.Instance.PlaySE(SE.ScoutRecover);
		});
	}
	private void setTensionSlotRoopAnimation(int value)
	{
		tensionUpInAnimationCallbacks[value].OnFinish += () =>
		{
			tensionAnimation[value].Play(TensionRoopAnimationIndex);
			tensionUp.StopWithAfterimage();
		};
	}

	private void setExpUpPhase()
	{
		var isLevelUp = afterLessonStatus.ingLevel - beforeLessonStatus.ingLevel > 0;
		var fromExp = IngPersonalLevelMaster.GetRateForNextLevel((int)beforeLessonStatus.ingLevel, (int)beforeLessonStatus.ingPoint);
		var toExpTemp = IngPersonalLevelMaster.GetRateForNextLevel((int)afterLessonStatus.ingLevel, (int)afterLessonStatus.ingPoint);
		// On a level-up the gauge animates to full (1) rather than to the rate within the new
		// level.
		var toExp = isLevelUp ? 1 : toExpTemp;

		// No gauge step is queued when the gauge already starts full.
		if (fromExp >= 1) return;

		animationTask.Enqueue(() =>
		{
			expUp.gameObject.SetActive(true);
			SoundManager.Instance.PlaySE(SE.GaugeUp);

			// Tweens the gauge for 1.5 seconds; from 0.2 to 0.6 it shows 0.4 at the midpoint.
			StartCoroutine(GameUtility.Easing(
				time: LevelUpAnimationDuration,
				onUpdate: (v) =>
				{
					var before = Mathf.Lerp(fromExp, toExp, v);
					commonData.SetGauge(before);
				},
				onFinish: () => setAfterExpUp(isLevelUp, toExp)
			));
		});
	}
	private void setAfterExpUp(bool isLevelUp, float toExp)
	{
		expUp.StopWithAfterimage();
		// After the tween the panel switches to after-lesson values but keeps the gauge at toExp,
		// so a level-up leaves it full.
		commonData.SetData(afterLessonStatus.ingLevel, afterLessonStatus.ingPoint, afterLessonStatus.tension);
		commonData.SetGauge(toExp);

		if (!isLevelUp)
		{
			animationTask.Next();
			return;
		}

		// On a level-up the queue waits for the flash animation to finish.
		levelUpFlashCallback.OnFinish += animationTask.Next;
		SoundManager.Instance.PlaySE(SE.LevelUp);
		levelUpFlashAnimation.Play();
	}

	private void setIngTotalLevelUpPhase()
	{
		if (!loadParameter.Res.isIngLevelUp) return;

		animationTask.Enqueue(() =>
		{
			ingTotalLevelUpAnimation.gameObject.SetActive(true);
			SoundManager.Instance.PlaySE(SE.IngLevelUp);
			// The step advances only when the sprite animation reports it has finished.
			ingTotalLevelUpAnimation.AnimationFinished = sprite => animationTask.Next();
		});
	}

	private void setRewardPhase()
	{
		if (loadParameter.Res.rewardPopupList == null) return;
		foreach (var reward in loadParameter.Res.rewardPopupList)
		{
			// The local copy gives each queued lambda its own reward.
			var _reward = reward;
			// Rewards show one after another; each popup gets Next and advances when it finishes.
			animationTask.Enqueue(() => _reward.Show(animationTask.Next));
		}
	}

	private void setTapPhase()
	{
		tapToNextButton.AddTapSE();
		tapToNextButton.onClick.AddListener(() => SceneManager.Instance.Back());
		// This last step never calls Next, so the sequence ends here until the button is tapped.
		animationTask.Enqueue(() =>
		{
			tapToNextButton.gameObject.SetActive(true);
			tapToNextLabel.gameObject.SetActive(true);
		});
	}

	private void loadSpineCharacter(int characterId, System.Action callback)
	{
		// For character ID 5 this loads "spine_05" and "spine_att_0001_05".
		var characterIdPaddedZero = characterId.ToString("D2");
		spineChar.CreateAnimMixCustomFromResource(SpineName + characterIdPaddedZero, SpineCustomName + characterIdPaddedZero, SpineCharScale, MotionAnimationTable, callback);
	}

	private void setSpineAnimation(int motionType, int rank)
	{
		spineChar.SetAnimAndReserve(
			MotionAnimationTable[MotionAnimationIndexTable[motionType, rank - 1, 0]],
			MotionAnimationTable[MotionAnimationIndexTable[motionType, rank - 1, 1]]);
	}

	private int getCharacterMotionType(int characterId)
	{
		var characterMotion = CharacterMotionMaster.GetByPK(characterId);
		return characterMotion.PersonalityId;
	}

	void OnDestroy()
	{
		AnimationExtension.ClearCache();
		// Ticker is enabled again when the scene closes.
		Ticker.IsEnabled = true;
	}
}

public class PrivateLessonResultLoadParameter : ISceneLoadParameter
{
	public NetworkModel.ResIngTrainingResult Res { get; private set; }
	public PrivateLessonConfig Config { get; private set; }

	public PrivateLessonResultLoadParameter(NetworkModel.ResIngTrainingResult res, PrivateLessonConfig config)
	{
		this.Res = res;
		this.Config = config;
	}
}

public class PrivateLessonConfig
{
	public int CharacterId;
	public int LessonType;
	public PrivateLessonDifficulty Difficulty;
	public int Rank;

	public PrivateLessonConfig(int charaId, int type, PrivateLessonDifficulty diff, int rank)
	{
		this.CharacterId = charaId;
		this.LessonType = type;
		this.Difficulty = diff;
		this.Rank = rank;
	}
}

public class PrivateLessonScorePanel : MonoBehaviour
{
	[SerializeField]
	UnityEngine.UI.Text lessonName;
	[SerializeField]
	UnityEngine.UI.Image difficulty;
	[SerializeField]
	Sprite[] difficultySprites;
	[SerializeField]
	UnityEngine.UI.Image rank;
	[SerializeField]
	Sprite[] rankSprites;

	public void SetData(PrivateLessonConfig config)
	{
		lessonName.text = IngPrivateLessonMaster.GetByPK(config.LessonType).Name;
		difficulty.sprite = difficultySprites[(int)config.Difficulty];
		// Unlike the motion table, rank indexes rankSprites directly, so the array needs a slot
		// for every rank value used.
		rank.sprite = rankSprites[config.Rank];
		// Resizes the image to the chosen sprite's own size.
		rank.SetNativeSize();
	}
}
