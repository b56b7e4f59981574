/*
 * Drives the live stage result screen as a tap-driven sequence of phases: Score, Reward, an
 * optional Event panel, Intimate, then End, which leaves the scene. Start builds one shared Data
 * snapshot from session values and the load parameter, and pushes the server result into the
 * Player state. It then initializes each result part with showNext as its finish callback, so each
 * part reveals the tap prompt when its animation ends. OnTapNext runs whichever end method
 * endPhase maps to the current phase. Each end method hides the old part, shows the next and
 * advances phase, sometimes only after a TaskQueue of popups has closed one by one.
 */
using Donuts;
using Donuts.Common;
using Donuts.Live;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultManager : LiveStageSceneBase
{
	/// <summary>
	/// Numeric values matter: Score starts at 1 and showNext passes (int)phase to
	/// TutorialManager.PlayADV, so reordering or renumbering changes the value it receives.
	/// </summary>
	public enum Phase
	{
		Score = 1,
		Reward,
		Intimate,
		End,
		Event
	}

	/// <summary>
	/// Also used as an index into events, so NextNumber, MultiPanic and CardLimited use slots 1, 2
	/// and 3; None (0) means no event part is initialized or shown.
	/// </summary>
	public enum EventType
	{
		None,
		NextNumber,
		MultiPanic,
		CardLimited
	}

	/// <summary>
	/// Read-only snapshot handed to every result part; built once in Start before any part is
	/// initialized.
	/// </summary>
	public class Data
	{
		public TaskQueue Task { get; private set; }

		public NetworkModel.Chart Chart { get; private set; }

		public NetworkModel.UserUnit Unit { get; private set; }

		public NetworkModel.Guest Guest { get; private set; }

		public NetworkModel.PanicTune[] PanicTunes { get; private set; }

		public ScoreManager ScoreManager { get; private set; }

		public NetworkModel.ResLiveStageResult Result { get; private set; }

		public NetworkModel.UserCard Leader { get; private set; }

		public int HiScore { get; private set; }

		public LiveStageResultManager.EventType EventType { get; private set; }

		/// <summary>
		/// Assumes the scene was entered with a LiveStageResultLoadParameter; any other parameter
		/// type makes the cast below throw.
		/// </summary>
		public Data(LiveStageResultManager self)
		{
			this.Task = self.initTask;
			this.Chart = SingletonBase<Player>.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart, null, true);
			this.Unit = SingletonBase<Player>.Instance.GetSession<NetworkModel.UserUnit>(SessionKey.LiveStageUnit, null, false);
			this.Guest = SingletonBase<Player>.Instance.GetSession<NetworkModel.Guest>(SessionKey.LiveStageGuest, null, true);
			this.PanicTunes = LiveStagePlayStatus.Instance.PanicTunes;
			SingletonBase<Player>.Instance.DeleteSession(SessionKey.LiveStagePanicTune);
			LiveStageResultLoadParameter p = (LiveStageResultLoadParameter)SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter;
			this.ScoreManager = p.ScoreManager;
			this.Result = p.Result;
			// Attaches to each card reward the unit member with the same userCardId; First throws
			// if a reward has no matching member, so every rewarded card must be in the passed
			// unit list.
			this.Result.cardRewardList.ForEach(delegate(NetworkModel.CardReward r)
			{
				r.Icon = p.UnitMemberList.First((NetworkModel.UnitMember m) => m.userCardId == r.userCardId);
			});
			this.Leader = this.Unit.GetLeader().UserCard;
			// Only the first achievement entry serves as the high score; endRewardPhase reads
			// entry 2 separately.
			this.HiScore = (int)this.Chart.userAchieveList[0].highValue;
			// Priority order: a user event status wins over multi panic info, which wins over
			// card-limited info; with none of them EventType keeps its default None.
			if (this.Result.userEventStatus != null)
			{
				this.EventType = LiveStageResultManager.EventType.NextNumber;
			}
			else if (this.Result.multiPanicInfo != null)
			{
				this.EventType = LiveStageResultManager.EventType.MultiPanic;
			}
			else if (this.Result.cardLimitedInfo != null)
			{
				this.EventType = LiveStageResultManager.EventType.CardLimited;
			}
		}
	}

	[SerializeField]
	private LiveStageResultPart basePart;

	[SerializeField]
	private LiveStageResultCommon common;

	[SerializeField]
	private LiveStageResultScore score;

	[SerializeField]
	private LiveStageResultReward reward;

	[SerializeField]
	private LiveStageResultPart[] events;

	[SerializeField]
	private LiveStageResultIntimate intimate;

	[SerializeField]
	private AdditiveBlinkerBase tapToNext;

	[SerializeField]
	private FrameTween rankTween;

	[SerializeField]
	private GameObject liveResultTweetButton;

	[SerializeField]
	private RawImage circle;

	[SerializeField]
	private SsSprite ingLevelUpAnime;

	/// <summary>
	/// Starts at Score; only the end methods advance it.
	/// </summary>
	private LiveStageResultManager.Phase phase = LiveStageResultManager.Phase.Score;

	private LiveStageResultManager.Data data;

	private readonly LegoPopup.TextConfig NewPanicTuneInfoConfig = new LegoPopup.TextConfig(20, 0.8f, TextAnchor.MiddleCenter, false);

	/// <summary>
	/// Resolved on each tap, so the action matches the phase at that moment; any unmapped phase
	/// value yields a no-op.
	/// </summary>
	private Action endPhase
	{
		get
		{
			switch (this.phase)
			{
			case LiveStageResultManager.Phase.Score:
				return new Action(this.endScorePhase);
			case LiveStageResultManager.Phase.Reward:
				return new Action(this.endRewardPhase);
			case LiveStageResultManager.Phase.Event:
				return new Action(this.endEventPhase);
			case LiveStageResultManager.Phase.Intimate:
				return new Action(this.endIntimatePhase);
			case LiveStageResultManager.Phase.End:
				return new Action(this.goNextScene);
			default:
				return delegate
				{
				};
			}
		}
	}

	/// <summary>
	/// Data must exist first because updateReward and every Initialize call read it; the first Show
	/// calls are handed to startTask instead of running directly.
	/// </summary>
	private void Start()
	{
		this.data = new LiveStageResultManager.Data(this);
		this.updateReward();
		this.common.Initialize(this.data, new Action(this.showNext));
		this.score.Initialize(this.data, new Action(this.showNext));
		this.reward.Initialize(this.data, new Action(this.showNext));
		this.intimate.Initialize(this.data, new Action(this.showNext));
		if (this.data.EventType != LiveStageResultManager.EventType.None)
		{
			// Only the part for the chosen event type is initialized; the other entries in events
			// are left alone.
			this.events[(int)this.data.EventType].Initialize(this.data, new Action(this.showNext));
		}
		if (this.data.EventType == LiveStageResultManager.EventType.MultiPanic)
		{
			this.setMultiPanicLayout();
			this.circle.SetRGB(Color.white);
		}
		this.startTask(delegate
		{
			this.basePart.Show();
			this.common.Show();
			this.score.Show();
		});
	}

	/// <summary>
	/// Copies the server result into the shared Player state: user status, each rewarded existing
	/// card, and any newly obtained cards.
	/// </summary>
	private void updateReward()
	{
		NetworkModel.ResLiveStageResult result = this.data.Result;
		Copier.CopyProperty(result.userStatus, SingletonBase<Player>.Instance.UserStatus);
		NetworkModel.UserCard[] cardList = SingletonBase<Player>.Instance.UserCardList;
		foreach (NetworkModel.CardReward current in result.cardRewardList)
		{
			long userCardId = current.userCardId;
			// Rewards with userCardId 0 are skipped; for the rest, First throws if the id is not
			// in UserCardList.
			if (userCardId != 0L)
			{
				NetworkModel.UserCard userCard = cardList.First((NetworkModel.UserCard c) => c.userCardId == userCardId);
				userCard.UpdateFromLiveStage(current);
				userCard.Master.CharacterMaster.IngEffect.IsTensionMax = false;
			}
		}
		// AddCards runs only when the server returned new cards.
		if (result.userCardList.Length > 0)
		{
			SingletonBase<Player>.Instance.AddCards(result.userCardList, true);
		}
	}

	/// <summary>
	/// Finish callback for every part: reveals the blinking tap prompt that lets OnTapNext advance
	/// the phase.
	/// </summary>
	private void showNext()
	{
		// In the tutorial the prompt waits until the ADV for the current phase number finishes,
		// and the tweet button is not shown.
		if (SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			SingletonBase<TutorialManager>.Instance.PlayADV((int)this.phase, delegate
			{
				this.tapToNext.transform.parent.gameObject.SetActive(true);
				this.tapToNext.StartBlink(0.25f, 1f);
			});
		}
		else
		{
			this.tapToNext.transform.parent.gameObject.SetActive(true);
			this.tapToNext.StartBlink(0.25f, 1f);
			// The tweet button appears only after the score part finishes; endScorePhase hides it
			// again.
			if (this.phase == LiveStageResultManager.Phase.Score)
			{
				this.liveResultTweetButton.SetActive(true);
				this.liveResultTweetButton.GetComponent<Tween>().StartTween();
				this.liveResultTweetButton.GetComponent<Button>().AddTapSE(default(SE?));
			}
		}
	}

	/// <summary>
	/// Hiding the prompt first keeps it from being tapped again until the next part calls showNext.
	/// </summary>
	public void OnTapNext()
	{
		this.tapToNext.transform.parent.gameObject.SetActive(false);
		this.tapToNext.StopBlink();
		this.endPhase();
		SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0f);
	}

	private void endScorePhase()
	{
		this.score.Hide();
		this.reward.Show();
		this.phase = LiveStageResultManager.Phase.Reward;
		this.liveResultTweetButton.SetActive(false);
	}

	/// <summary>
	/// Popups are queued so they appear one at a time, each OnClose calling popupTask.Next, and
	/// only after the last does goAfterRewardPhase run.
	/// </summary>
	private void endRewardPhase()
	{
		TaskQueue popupTask = new TaskQueue();
		// Values checked by ExistsAchieved: this play's score, its max combo, and the third
		// achievement entry's stored value plus one, e.g. a stored 4 is checked as 5.
		long[] newValues = new long[]
		{
			this.data.ScoreManager.NowScore.Value,
			this.data.ScoreManager.MaxCombo.Value,
			this.data.Chart.userAchieveList[2].highValue + 1L
		};
		if (this.data.Chart.ExistsAchieved(newValues))
		{
			popupTask.Enqueue(delegate
			{
				BasePopUp<AchievePopup>.CreateInstance(delegate(AchievePopup achievePopup)
				{
					achievePopup.SetData(this.data.Chart, newValues);
					achievePopup.OnClose += new Action(popupTask.Next);
					achievePopup.Show();
				}, PopUpAlphaType.Dark);
			});
		}
		this.showNewSelectablePanicTune(popupTask);
		popupTask.Enqueue(new Action(this.goAfterRewardPhase));
		popupTask.Start();
	}

	/// <summary>
	/// Adds one popup listing newly playable panic tune difficulties; nothing is queued when the
	/// list is null or holds no true entry.
	/// </summary>
	private void showNewSelectablePanicTune(TaskQueue popupTask)
	{
		bool[] newDataList = this.data.Result.isNewPlayablePanicTuneDifficultyList;
		if (newDataList == null)
		{
			return;
		}
		bool existsNewData = newDataList.Any((bool d) => d == true);
		if (!existsNewData)
		{
			return;
		}
		popupTask.Enqueue(delegate
		{
			BasePopUp<LegoPopup>.CreateInstance(delegate(LegoPopup popup)
			{
				popup.UpdateTitle(MessageID.OpenPanicTune);
				// Entry index i maps to Difficulty value i + 1, so [false, true, true] lists the
				// uppercased names of Difficulty 2 and 3, joined by ", ".
				IEnumerable<string> enumerable = newDataList.Select((bool isNew, int index) => (!isNew) ? string.Empty : ((Difficulty)(index + 1)).ToString().ToUpper()).Where((string text) => !string.IsNullOrEmpty(text));
				string difficultyList = string.Join(", ", enumerable.ToArray<string>());
				string musicName = this.data.Chart.MusicMaster.MusicName;
				string mes = MessageManager.GetMessage(MessageID.OpenPanicTuneInfo, new object[]
				{
					difficultyList,
					musicName
				});
				popup.AddText(mes, this.NewPanicTuneInfoConfig);
				popup.AddButton("OK", null, SE.ButtonTap);
				// Closing this popup advances the queue to its next step.
				popup.OnClose += new Action(popupTask.Next);
			}, PopUpAlphaType.Light);
		});
	}

	/// <summary>
	/// With an event type, the event part replaces the reward part and the flow waits for another
	/// tap; otherwise the intimate phase starts directly, hiding the reward part.
	/// </summary>
	private void goAfterRewardPhase()
	{
		if (this.data.EventType != LiveStageResultManager.EventType.None)
		{
			this.rankTween.StartReverseTween();
			this.reward.Hide();
			this.events[(int)this.data.EventType].Show();
			this.phase = LiveStageResultManager.Phase.Event;
		}
		else
		{
			this.goIntimatePhase(this.reward);
		}
	}

	private void endEventPhase()
	{
		// Passes the shown event part so goIntimatePhase hides it instead of the reward part.
		this.goIntimatePhase(this.events[(int)this.data.EventType]);
	}

	/// <summary>
	/// Plays ingLevelUpAnime when multi panic info reports a level up, then each server reward
	/// popup in order, and only then swaps to the intimate part; each step waits for its own
	/// completion callback.
	/// </summary>
	private void goIntimatePhase(LiveStageResultPart hidePart)
	{
		TaskQueue task = new TaskQueue();
		NetworkModel.MultiPanicInfo multiPanicInfo = this.data.Result.multiPanicInfo;
		if (multiPanicInfo != null && multiPanicInfo.isIngLevelUp)
		{
			task.Enqueue(delegate
			{
				this.ingLevelUpAnime.gameObject.SetActive(true);
				SoundManager.Instance.PlaySE(SE.LevelUp, true, 0f);
				this.ingLevelUpAnime.AnimationFinished = delegate(SsSprite _)
				{
					task.Next();
				};
			});
		}
		if (this.data.Result.rewardPopupList != null)
		{
			foreach (NetworkModel.RewardPopupData current in this.data.Result.rewardPopupList)
			{
				// Copied to a local so each queued delegate shows its own popup.
				NetworkModel.RewardPopupData data = current;
				task.Enqueue(delegate
				{
					data.Show(new Action(task.Next));
				});
			}
		}
		task.Enqueue(delegate
		{
			this.common.Hide();
			hidePart.Hide();
			this.intimate.Show();
			this.phase = LiveStageResultManager.Phase.Intimate;
		});
		task.Start();
	}

	/// <summary>
	/// Phase is set to End after the route is chosen, so a later tap calls goNextScene through
	/// endPhase.
	/// </summary>
	private void endIntimatePhase()
	{
		// Without a guest the player goes back to the PvP top scene instead of through
		// goNextScene.
		if (this.data.Guest == null)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.BackTo(Scene.PvpTop, null);
		}
		else if (this.data.Guest.IsFriend)
		{
			this.goNextScene();
		}
		else
		{
			// For a guest who is not a friend, closing the friend request popup leaves the scene,
			// and showNext also restores the tap prompt so a tap can leave as well.
			BasePopUp<FriendRequestPopup>.CreateInstance(delegate(FriendRequestPopup popup)
			{
				popup.SetData(this.data.Guest);
				popup.OnClose += new Action(this.goNextScene);
				popup.Show();
				this.showNext();
			}, PopUpAlphaType.Light);
		}
		this.phase = LiveStageResultManager.Phase.End;
	}

	/// <summary>
	/// If the scene load is aborted the tap prompt returns, and since phase is End that tap retries
	/// goNextScene; each call adds one more handler.
	/// </summary>
	private void goNextScene()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += delegate
		{
			this.tapToNext.transform.parent.gameObject.SetActive(true);
			this.tapToNext.StartBlink(0.25f, 1f);
		};
		if (SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Gacha, null, false, false);
		}
		else
		{
			// NextNumber results return to the NextNumber live top; every other result goes back
			// to song select.
			SingletonMonoBehaviour<SceneManager>.Instance.BackTo((this.data.EventType != LiveStageResultManager.EventType.NextNumber) ? Scene.SongSelect : Scene.NextNumberLiveTop, null);
		}
	}
}
