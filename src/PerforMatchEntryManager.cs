/*
 * Loads the team-battle main data and sets up the entry screen: character background, side menu,
 * gacha count, team info, start button and countdown timer. The server's event status decides the
 * start button. It is hidden when the event is closed or the player has already entered during the
 * entry period. When not entered, it leads to team selection. When entered while open, it leads to
 * the unit screen or the top scene. The timer counts to battle start during the entry period and
 * otherwise to event end, clamped at zero.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchEntryManager : PerforMatchSceneBase
{
	private enum EventType
	{
		Closed = 0,						// 0: なし
		EntryTimeNoEntry = 1,			// 1: 参加受付、未エントリー
		EntryTimeEntered = 2,			// 2: 参加受付、エントリー済み
		OpenNoEntry = 3,				// 3: 開催中、未エントリー
		OpenEntered = 4,				// 4: 開催中、エントリー済み
	}

	private EventType curEventType;

	[SerializeField]
	private RawImage characterBackGround;

	[SerializeField]
	private PerforMatchEntryTeamInfo teamInfo;

	[SerializeField]
	private Button startButton;

	[SerializeField]
	private Image startWaiting;

	[SerializeField]
	private EventSideMenu sideMenu;

	[SerializeField]
	private EventDeadlineTimer timer;

	[SerializeField]
	private Image closedImage;
	[SerializeField]
	private Sprite[] buttonNormalImage;
	[SerializeField]
	private Sprite[] buttonPressedImage;

	void Start()
	{
		var req = this.makeSceneRequest<NetworkModel.ResTeamBattleMain>();
		req.OnSuccess += res =>
		{
			this.commonData = res;
			initialize();
		};

		StartCoroutine(req.Connect());
	}

	private void initialize()
	{
		NetworkModel.ResTeamBattleMain res = commonData;

		initTask.EnqueueLoadTexture("teamBattle_1_chara_base.png", t =>
		{
			this.characterBackGround.texture = t;
		});

		sideMenu.Initialize(res.rewardUrl, res.rankingUrl, res.numRule);

		if (res.isGachaReady)
		{
			var status = res.teamBattleUserStatus;
			// Integer division: 250 points with 100 needed gives 2 draws.
			long gachaCnt = status.consumableEventPoint / status.gachaNeedPoint;
			sideMenu.AddGacha(gachaCnt);

		}

		//初参加ではEventStatus情報が無い可能性があるが、チーム結成後の場合はデータが入る
		if (res.teamBattleTop != null)
		{
			teamInfo.Initialize(initTask, res.teamBattleTop.teamBattleTeamStatus.rank, res.teamBattleUserStatus.team);
		}


		// Clears earlier handlers before the tap sound and the state's handler are attached.
		startButton.onClick.RemoveAllListeners();
		startButton.AddTapSE();
		this.curEventType = (EventType)res.eventStatus;
		switch (curEventType)
		{
			case EventType.Closed:
				this.closedImage.gameObject.SetActive(true);
				this.startButton.gameObject.SetActive(false);
				break;
			case EventType.EntryTimeEntered:
				teamInfo.ToggleImages(false, true);
				this.startButton.gameObject.SetActive(false);
				this.startWaiting.gameObject.SetActive(true);
				break;
			case EventType.EntryTimeNoEntry:
			case EventType.OpenNoEntry:
				startButton.onClick.AddListener(() =>
				{
					SceneManager.Instance.LoadScene(Scene.PerforMatchTeamSelect);
				});
				break;
			case EventType.OpenEntered:
				startButton.onClick.AddListener(() =>
				{
					// Without a leader in the first unit, the unit scene opens with the parameter
					// true. Otherwise the top scene loads.
					if (SingletonBase<Player>.Instance.UserEventUnitList[0].GetLeader() == null) //リーダーユニットの有無
					{
						var args = new PerforMatchUnitLoadParameters(true);
						SceneManager.Instance.LoadScene(Scene.PerforMatchUnit, args);
					}
					else
					{
						SceneManager.Instance.LoadScene(Scene.PerforMatchTop);
					}
				});
				break;
			default:
				break;
		}

		// Sprite pair 0 is used only for EntryTimeNoEntry. Every other state, including
		// OpenNoEntry, uses pair 1.
		if (curEventType == EventType.EntryTimeNoEntry)
		{
			startButton.image.sprite = buttonNormalImage[0];
			startButton.ChangeSpriteState(pressed: buttonPressedImage[0]);
		}
		else
		{
			startButton.image.sprite = buttonNormalImage[1];
			startButton.ChangeSpriteState(pressed: buttonPressedImage[1]);
		}

		//受付時間外だったらゲームの終了時間をタイマーに

		long time = 0;
		if (curEventType == EventType.EntryTimeEntered || curEventType == EventType.EntryTimeNoEntry)
		{
			// Seconds remaining until battle start.
			time = res.battleStartTime - Utility.GetUnixTime();
		}
		else
		{
			// Seconds remaining until the event ends: an end time 1000 s ahead gives 1000.
			time = res.endTime - Utility.GetUnixTime();
			if (time < 0)
			{
				time = 0;    //終了時間が過ぎてたら0　
			}
		}
		timer.Initialize(ImageString.Type.PvpTopTimer);
		StartCoroutine(GameUtility.UpdateTimer(time, timer.UpdateImageString));



		startTask(() =>
		{
			SceneManager.Instance.ClearStack();
		});

	}

}
