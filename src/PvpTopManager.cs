/*
 * Runs the PvP event top scene through three stages: the top screen, difficulty selection and a
 * song-select flash. Start fetches the event's main data. On success it refreshes the player's
 * event gauge, stores the response in data and builds every panel, so all setup methods rely on
 * data being set. The start button fades the top screen into level selection. A difficulty button,
 * when stars remain, requests a chart for that difficulty and hands it to the song-select manager,
 * whose callback hides the level screen and shows song select. Each transition blocks input while
 * its fade runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class PvpTopManager : SceneBase
{
    private const float ShowDuration = 0.5f;
    private const float HideDuration = 0.2f;
    protected override bool hasBackBtn => false;

    protected override bool hasMyPageBtn => false;

	protected override bool hasTriangles => false;

	protected override string backgroundByFileName => data.pvpEventInfo.backGroundName;

    protected override BgmID bgm => BgmID.PvP;

	ResPvpLiveMain data;



	[SerializeField]
	Button myPageButton;
	[SerializeField]
	Image heading;
	[SerializeField]
	PvpVoltagePanel voltagePanel;
	[SerializeField]
	EventSideMenu sideMenu;
	[SerializeField]
	PvpTopHololliumPanel hololliumPanel;
	[SerializeField]
	PvpTopReward pvpTopReward;

	[Header("トップ画面")]
	[SerializeField]
	GameObject topBase;
	[SerializeField]
	Button startButton;
	[SerializeField]
	EventDeadlineTimer pvpTopTimer;
	[SerializeField]
	RawImage eventChara;
	[SerializeField]
	RawImage closed;

	[Space(15f)]
	[Header("レベル選択画面")]
	[SerializeField]
	GameObject levelSelectBase;
	[SerializeField]
	Button backTopButton;
    [SerializeField]
    private Image[] levelSelectImages;
	[SerializeField]
    private Button[] difficultyButtons;
    private ResPvpLiveChartUnit resChart;
	private enum LevelSelectImages
	{
		BackTopButton,
		UnitAttention,
		Title,
	}

	[Header("曲選択画面")]
	[Space(15f)]
	[SerializeField]
    PvpTopSongSelectManager songSelectManager;

	void Start()
	{
		var param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as PvpTopLoadParameter;
		var req = makeSceneRequest<ResPvpLiveMain>();

		// When a PvpTopLoadParameter was passed in, the default error handler is replaced by a
		// popup whose OK runs the caller's OnWaitingError.
		if(param != null)
		{
			req.OnError -= req.DefaultError;
			req.OnError += res => SimplePopup.OkMessageWindow(res.errorMessage, () =>
			{
				if(param.OnWaitingError != null)
				{
					param.OnWaitingError();
				}
			});
		}

		req.OnSuccess += res =>
		{
			Player.Instance.EventCP.UpdateForPvp(res.pvpEventInfo.userPvPEventStatus, res.pvpEventInfo.eventStarRecoverySecond);
			data = res;
			initialize();
		};

		StartCoroutine(req.Connect());
	}

	void initialize()
	{
		// These setup calls enqueue texture loads on initTask before startTask is called.
		setupCommon();
		setupTop();
		setupLevelSelect();

		startTask(() =>
		{
			showTop();
			if(!string.IsNullOrEmpty(data.pvpEventInfo.scenarioScript))
			{
				AdvPlayer.CreateInstance(data.pvpEventInfo.scenarioScript, player => player.Play(true, true, true), null, null);
			}
		});
	}

	void setupCommon()
	{
		myPageButton.AddTapSE();
		myPageButton.onClick.AddListener(() =>
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage)
		);

		// The heading starts fully transparent and is shown instantly only when song select
		// begins.
		heading.CrossFadeAlpha(0,0,false);

		UserPvPEventStatus status = data.pvpEventInfo.userPvPEventStatus;
		voltagePanel.Initialize(status, false);
		sideMenu.Initialize(data.pvpEventInfo.rewardUrl, data.pvpEventInfo.rankingUrl, data.pvpEventInfo.numRule);
		if(data.isGachaReady)
		{
			sideMenu.AddGacha();
		}
		hololliumPanel.Initialize(status, data.pvpEventInfo.eventStarRecoverySecond);
		// Shares initTask so the reward panel's work joins the scene's initial task queue.
		pvpTopReward.Initialize(initTask, status.nextReward, status.numEventPoint);
	}

	void setupTop()
	{
		//上端画像の差し替え
		initTask.EnqueueLoadTexture("pvp_live_1_chara_base.png", t=> eventChara.texture = t);

		// For a closed event, the closed badge replaces the start button and charging is disabled.
		// All of this happens inside the texture callback, so the swap occurs when the image
		// arrives.
		if(!data.pvpEventInfo.isOpenEvent)
		{
			initTask.EnqueueLoadTexture("pvp_live_1_event_closed_circle.png", t =>
			{
				closed.texture = t;
				closed.gameObject.SetActive(true);
				startButton.gameObject.SetActive(false);
				hololliumPanel.DisableChargeButton();
			});
		}
		else
		{
			startButton.AddTapSE();
			startButton.onClick.AddListener(() => hideTop(showLevelSelect));
		}

		// Seconds until the event ends. For example, EndTime 1000 and a current time of 400 give a
		// 600-second countdown.
		long sec = data.pvpEventInfo.EndTime - Utility.GetUnixTime();
		pvpTopTimer.Initialize(ImageString.Type.PvpTopTimer);
		
		StartCoroutine(GameUtility.UpdateTimer(sec, pvpTopTimer.UpdateImageString));
	}

	void setupLevelSelect()
	{
		setupDifficultyButton();

		backTopButton.AddTapSE();
		backTopButton.onClick.AddListener(() => hideLevelSelect(showTop));
	}

	void setupDifficultyButton()
	{
		for(int i = 0; i < difficultyButtons.Length; i++)
		{
			// Index 0 maps to Difficulty 1, index 1 to Difficulty 2, and so on. The per-iteration
			// local keeps each listener bound to its own difficulty.
			var difficulty = (Difficulty)(i + 1);
			difficultyButtons[i].AddTapSE();
			difficultyButtons[i].onClick.AddListener(() =>
			{
				Player.Instance.DeleteSession(SessionKey.LiveStageGuest);
				// With no stars left, the shortage popup offers the shop instead of requesting a
				// chart.
				if(hololliumPanel.UserStarCount == 0)
				{
					hololliumPanel.CreateWarningPopup(MessageManager.GetMessage(MessageID.PvpHololliumShortageWarning));
				}
				else
				{
					pvpLiveChartConnection(difficulty, () =>
					{
						myPageButton.gameObject.SetActive(false);

						hideLevelSelect(() => {
							songSelectManager.Show();

							heading.CrossFadeAlpha(1, 0, false);
						});
						// The reward panel fades out alongside the level screen, using the same
						// HideDuration.
						pvpTopReward.FadeOut(HideDuration);
					});
				}
			});
		}


	}

	void showTop()
	{
		topBase.SetActive(true);
		pvpTopTimer.gameObject.SetActive(true);
	}

	void hideTop(System.Action callback)
	{
		// Input stays blocked for HideDuration until the top base is deactivated and the callback
		// has run.
		InputBlocker.Instance.Block();

		startButton.image.CrossFadeAlpha(0, HideDuration, false);
		eventChara.CrossFadeAlpha(0, HideDuration, false);
		pvpTopTimer.gameObject.SetActive(false);

		StartCoroutine(GameUtility.WaitSeconds(() =>
		{
			topBase.SetActive(false);
			callback();
			InputBlocker.Instance.Release();
		}, HideDuration));
	}

	void showLevelSelect()
	{
		InputBlocker.Instance.Block();

		// Select is deferred, so GetComponent runs only when the tweens are replayed below, after
		// levelSelectBase is active.
		var tweens = difficultyButtons.Select(b => b.GetComponent<FrameTween>());

		levelSelectBase.SetActive(true);
		levelSelectImages.ForEach(t =>
		{
			// Alpha is reset to 0 first so every showing, including a return from the top, fades
			// in from transparent.
			t.canvasRenderer.SetAlpha(0);
			t.CrossFadeAlpha(1f, 0.5f, false);
		});
		heading.gameObject.SetActive(true);
		tweens.ForEach(t => t.ReplayTween());

		// The 0.5-second release matches the image fade above.
		StartCoroutine(GameUtility.WaitSeconds(InputBlocker.Instance.Release, 0.5f));
    }

    void hideLevelSelect(System.Action callback)
    {
	    InputBlocker.Instance.Block();

        levelSelectImages.ForEach(t => t.CrossFadeAlpha(0f, HideDuration, false));
        difficultyButtons.ForEach(t => t.image.CrossFadeAlpha(0, HideDuration, false));
        StartCoroutine(GameUtility.WaitSeconds(() =>
		{
			levelSelectBase.SetActive(false);
			InputBlocker.Instance.Release();
			// Here input is released before the callback runs, whereas hideTop runs its callback
			// first.
			callback();
		}, HideDuration));
    }

    void pvpLiveChartConnection(Difficulty difficulty, System.Action callback)
    {
	    SingletonMonoBehaviour<MemoryManager>.Instance.CheckSuicide(MemoryManager.Type.Pvp, () =>
	    {
		    var req =
			    ApiClient.Instance.MakeRequest<ResPvpLiveChartUnit>(
				    new StringParam<long>("difficulty", (long)difficulty));

		    req.OnSuccess += res =>
		    {
			    //CP更新
			    Player.Instance.EventCP.UpdateForPvp(res.eventCp, 0);

				// Nothing in this class releases this block. The song-select flash and scene
				// change follow.
				InputBlocker.Instance.Block();

			    hololliumPanel.DisableChargeButton();

			    songSelectManager.SetDatas(res, callback);
			    // Stores the status captured at scene start, not the CP returned by this request.
			    Player.Instance.SetSession(SessionKey.PvpUserEventStatus, data.pvpEventInfo.userPvPEventStatus);
		    };


		    StartCoroutine(req.Connect());
	    });
    }
}
