/*
 * Runs the live unit select screen. Start reads the chart and guest from the player session and
 * uses the chart category to choose the unit API, whose answer fills the guest icons, the gauges
 * and a carousel of units. Picking up a node calls onPickupChange, which stores that unit in the
 * session, shows its stats, and enables start only when its attack is positive and the category's
 * limit conditions match. Tapping start plays a short animation and sends the category's start
 * request. onLiveStart saves the play status, then loads the live stage scene after the leader's
 * voice or the tutorial story.
 */
using Donuts.Common;
using System;
using System.Linq;
using UI;
using UI.ImageString;
using UI.LiveStage;
using UnityEngine;
using UnityEngine.UI;

public partial class LiveStageUnitSelectManager : LiveStageSceneBase
{
	/// <summary>
	/// Tint for the start button's image while the button is disabled.
	/// </summary>
	private readonly Color DeactiveColor = new Color(0.9f, 0.9f, 0.9f);

	/// <summary>
	/// Added to the start image's scale in onTapStart.
	/// </summary>
	private readonly Vector2 StartAnimScale = new Vector2(2f, 2f);

	private const float StartAnimFade = 0.3f;

	[SerializeField]
	private MessageBar messageBar;

	[SerializeField]
	private Button unitEdit;

	[SerializeField]
	private Button start;

	[SerializeField]
	private Button recommend;

	[SerializeField]
	private Image startAnimation;

	[SerializeField]
	private LiveStageIcon[] guestIcons;

	[SerializeField]
	private Carousel carousel;

	[SerializeField]
	private LiveStageUnitNode nodeBase;

	[SerializeField]
	private Text unitId;

	[SerializeField]
	private Text unitName;

	[SerializeField]
	private ImageString tension;

	[SerializeField]
	private ImageString atk;

	[SerializeField]
	private Text atkBonus;

	[SerializeField]
	private MultiPanicTuneDisplay multiPanicTuneDisplay;

	[SerializeField]
	private Button optionButton;

	private LiveStageUnitSelectLoadParameter param;

	private NetworkModel.Chart chart;

	private NetworkModel.Guest guest;

	private NetworkModel.UserUnit selectingUnit;

	/// <summary>
	/// Set from the unit response. When it is non-null the live is an event live, which changes the
	/// gauges, the start API, the sessionId parameter and the live type.
	/// </summary>
	private NetworkModel.UserEventStatusForNextNumberLive eventStatus;

	protected override BgmID bgm => BgmID.None;

	private void Start()
	{
		// Falls back to a new, empty parameter when the scene loaded without one, so
		// showOptionPopup can always write to it.
		param = (SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as LiveStageUnitSelectLoadParameter) ?? new LiveStageUnitSelectLoadParameter();
		chart = SingletonBase<Player>.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart);
		guest = SingletonBase<Player>.Instance.GetSession<NetworkModel.Guest>(SessionKey.LiveStageGuest);
		// The category picks the response type and so the API; only MultiPanic shows the tune
		// display, for the place stored in the session (default 1).
		switch (chart.Category)
		{
		case ChartCategory.MultiPanic:
		{
			int session = SingletonBase<Player>.Instance.GetSession(SessionKey.LiveStagePlaceId, 1);
			multiPanicTuneDisplay.gameObject.SetActive(true);
			multiPanicTuneDisplay.Change(ExlivePanicRuleMaster.GetByPK(session));
			initialize<NetworkModel.ResMultiPanicLiveUnit>();
			break;
		}
		case ChartCategory.CardLimited:
			initialize<NetworkModel.ResCardLimitedLiveUnit>();
			break;
		default:
			initialize<NetworkModel.ResLiveStageUnit>();
			break;
		}
	}

	/// <summary>
	/// Asks T's API for the unit screen of the chosen chart and guest, then builds the guest icons,
	/// the carousel of usable units, the buttons and the gauges.
	/// </summary>
	private void initialize<T>() where T : NetworkModel.ResLiveStageUnit
	{
		showTitle(chart);
		// The request carries the common chartId and guestUserId parameters.
		Donuts.Network.Request<T> request = makeSceneRequest<T>(getCommonParameter().ToList().ToArray());
		request.OnSuccess += delegate(T res)
		{
			eventStatus = res.userEventStatus;
			chart.PlayBGM();
			messageBar.UpdateText(res.message);
			// An event live costs event points and its panic tune came from the roulette, so the
			// charisma gauge and the tune button give way to the event gauges.
			if (eventStatus != null)
			{
				hideGauge();
				SingletonBase<Player>.Instance.EventCP.UpdateForNextNumber(eventStatus.eventCp, res.eventInfo);
				initEventGauge(eventStatus, res.eventInfo);
			}
			else
			{
				showGauge();
				initializeSelectablePanicTune(res.panicTuneInfo);
			}
			// Stops at the shorter of the icon array and the guest's leader list, so icons beyond
			// the leader count are left untouched.
			for (int i = 0; i < guestIcons.Length && i < guest.groupLeaderList.Length; i++)
			{
				guestIcons[i].SetData(CardMaster.GetByPK(guest.groupLeaderList[i]), chart.Type);
			}
			unitEdit.AddTapSE();
			unitEdit.onClick.AddListener(delegate
			{
				SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.UnitEdit, new UnitEditLoadParameter(true, UnitEditManager.EditType.Live, 0));
			});
			start.AddTapSE();
			start.onClick.AddListener(onTapStart);
			optionButton.AddTapSE();
			optionButton.onClick.AddListener(showOptionPopup);
			// Only units with an active card can play; the unit last chosen is picked up first.
			var units = SingletonBase<Player>.Instance.UserUnitList.Where((NetworkModel.UserUnit u) => u.ActiveList.Any()).ToList();
			recommend.AddTapSE();
			recommend.onClick.AddListener(delegate
			{
				// Moves the pickup to the index MaxIndex gives for each unit's attack against this
				// chart and guest.
				carousel.MovePickupAt(units.MaxIndex((NetworkModel.UserUnit u) => u.CalculateLiveStageAtk(chart, guest)));
			});
			var lastUnit = SingletonBase<Player>.Instance.GetSession<NetworkModel.UserUnit>(SessionKey.LiveStageUnit);
			// Mathf.Max turns a negative index from FirstIndexOf into 0, so the first unit is
			// picked up in that case.
			int pickupIndex = (lastUnit == null) ? 0 : Mathf.Max(0, units.FirstIndexOf((NetworkModel.UserUnit u) => u.userUnitId == lastUnit.userUnitId));
			// Building the carousel is queued on initTask and ends with initTask.Next() so the
			// queue moves on.
			initTask.Enqueue(delegate
			{
				// Start stays off until a unit is picked up (onPickupChange), so an empty list cannot start.
				start.interactable = false;
				carousel.Initialize(units.Select(delegate(NetworkModel.UserUnit u)
				{
					// Each node is a clone of nodeBase; the closure captures u, so picking that
					// node up passes that unit.
					LiveStageUnitNode node = UnityEngine.Object.Instantiate(nodeBase);
					node.Initialize(u, chart.Type, delegate
					{
						onPickupChange(u);
					});
					return (CarouselNode)node;
				}).ToArray(), pickupIndex);
				initTask.Next();
			});
			// In the tutorial, the unit select story plays first, then a pointer marks the start
			// button.
			startTask(delegate
			{
				if (SingletonBase<TutorialManager>.Instance.InTutorial)
				{
					SingletonBase<TutorialManager>.Instance.PlayADV(TutorialKind.LiveUnitSelect, delegate
					{
						SingletonMonoBehaviour<TutorialPointerManager>.Instance.ShowForClickButton(start.gameObject);
					});
				}
			});
		};
		StartCoroutine(request.Connect());
	}

	/// <summary>
	/// Sends the start of the live with the chosen unit to T's API; the answer starts the live
	/// (onLiveStart). Event lives also send the session the roulette opened.
	/// </summary>
	private void connectLiveStart<T>() where T : NetworkModel.ResLiveStageStart
	{
		// This local param hides the scene parameter field; it starts from chartId and guestUserId
		// and adds the picked unit's id.
		Donuts.Network.DefaultParam param = getCommonParameter();
		param.AddParam(new Donuts.Network.StringParam<long>("unitId", selectingUnit.userUnitId));
		// MultiPanic sends the session place id (default 1); other categories send the chosen
		// panic tune's effect id, or 0 when none is in the session.
		if (chart.Category == ChartCategory.MultiPanic)
		{
			param.AddParam(new Donuts.Network.StringParam<long>("placeId", SingletonBase<Player>.Instance.GetSession(SessionKey.LiveStagePlaceId, 1)));
		}
		else
		{
			NetworkModel.PanicTune panicTune = SingletonBase<Player>.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune);
			param.AddParam(new Donuts.Network.StringParam<long>("selectPanicTuneId", (panicTune == null) ? 0L : panicTune.effectId));
		}
		if (eventStatus != null)
		{
			param.AddParam(new Donuts.Network.StringParam<long>("sessionId", LiveStagePlayStatus.Instance.SessionId));
		}
		Donuts.Network.Request<T> request = Donuts.Network.ApiClient.Instance.MakeRequest<T>(param);
		request.OnSuccess += onLiveStart;
		StartCoroutine(request.Connect());
	}

	private void showOptionPopup()
	{
		// The option parameter is made once and kept in param until the popup closes; its callback
		// passes param to ChangeBackParameter.
		if (param.OptionLoadParameter == null)
		{
			param.OptionLoadParameter = new OptionLoadParameter(OptionCategory.LiveStage, delegate
			{
				SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(param);
			}, eventStatus != null);
		}
		BasePopUp<OptionLiveStagePopup>.CreateInstance(delegate(OptionLiveStagePopup popup)
		{
			popup.OnClose += delegate
			{
				SoundManager.Instance.SetAllVolumes(SingletonBase<Player>.Instance.Option, true);
				// Clearing it on close makes the next open build a new parameter.
				param.OptionLoadParameter = null;
			};
			popup.GetComponentInChildren<OptionManager>().Initialize(param.OptionLoadParameter, delegate
			{
				popup.Hide();
			}, true);
			popup.Show();
		}, PopUpAlphaType.Light);
	}

	private void onPickupChange(NetworkModel.UserUnit unit)
	{
		selectingUnit = unit;
		int num = unit.CalculateLiveStageAtk(chart, guest);
		SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageUnit, unit);
		unitId.text = unit.UnitIdString;
		unitName.text = unit.unitName;
		tension.SetText(unit.CalculateTension());
		atk.SetText(num);
		// The bonus panel shows only when some active card's character effect reports tension max.
		bool flag = unit.ActiveList.Any((NetworkModel.UnitCard c) => c.Master.CharacterMaster.IngEffect.IsTensionMax);
		atkBonus.transform.parent.gameObject.SetActive(flag);
		// The bonus is a tenth of the attack by integer division; for example, attack 12345 shows
		// +1234.
		atkBonus.text = "+" + num / 10;
		// Start needs a positive attack and a unit that meets the chart category's limit
		// conditions; otherwise it is disabled and tinted.
		if (num > 0 && ExliveLimitConditionMaster.IsMatch(chart.Category, unit))
		{
			start.interactable = true;
			start.image.color = Color.white;
		}
		else
		{
			start.interactable = false;
			start.image.color = DeactiveColor;
		}
	}

	public void OnGuestLongTap()
	{
		LiveSkillPopup.CreateInstance(guest.groupLeaderList, chart.Type, false);
	}

	private void onTapStart()
	{
		startAnimation.gameObject.SetActive(true);
		// The image's scale grows by 2 in x and y over 0.3 s while its alpha fades from 1 to 0;
		// when the fade ends, the image is hidden and its tween stopped.
		iTween.ScaleAdd(startAnimation.gameObject, iTween.Hash("x", StartAnimScale.x, "y", StartAnimScale.y, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
		startAnimation.canvasRenderer.FadeAlpha(new CanvasRendererFadeConfig(1f, 0f, 0.3f, this, delegate
		{
			startAnimation.gameObject.SetActive(false);
			iTween.Stop(startAnimation.gameObject);
		}));
		switch (chart.Category)
		{
		case ChartCategory.MultiPanic:
			connectLiveStart<NetworkModel.ResMultiPanicLiveStart>();
			break;
		case ChartCategory.CardLimited:
			connectLiveStart<NetworkModel.ResCardLimitedLiveStart>();
			break;
		default:
			// Outside MultiPanic and CardLimited, an event live uses the next-number start API.
			if (eventStatus == null)
			{
				connectLiveStart<NetworkModel.ResLiveStageStart>();
			}
			else
			{
				connectLiveStart<NetworkModel.ResNextNumberLiveStart>();
			}
			break;
		}
	}

	/// <summary>
	/// Parameters sent by both the unit request and the start request.
	/// </summary>
	public Donuts.Network.DefaultParam getCommonParameter()
	{
		Donuts.Network.DefaultParam defaultParam = new Donuts.Network.DefaultParam();
		defaultParam.AddParam(new Donuts.Network.StringParam<long>("chartId", chart.chartId));
		defaultParam.AddParam(new Donuts.Network.StringParam<long>("guestUserId", guest.userId));
		return defaultParam;
	}

	private void OnDestroy()
	{
		// Stops the start animation tween if the scene is destroyed while it runs.
		iTween.Stop(startAnimation.gameObject);
	}

	private void onLiveStart<T>(T res) where T : NetworkModel.ResLiveStageStart
	{
		Action go = delegate
		{
			SoundManager.Instance.StopBGM();
			LiveType type = (eventStatus == null) ? LiveType.Normal : LiveType.NextNumberLive;
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveStage, new LiveStageLoadParameter(res, type));
		};
		// The play status is saved before the scene changes; event lives flag it and carry the
		// event's damage rate.
		if (eventStatus != null)
		{
			new LiveStagePlayStatus(res, true)
			{
				DamageRate = eventStatus.damageRate
			}.Save();
		}
		else
		{
			new LiveStagePlayStatus(res, false).Save();
		}
		// In the tutorial, the story plays and then loads the live, without copying the user
		// status or playing the voice.
		if (SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			SingletonBase<TutorialManager>.Instance.PlayADV(go, false);
		}
		else
		{
			if (res.userStatus != null)
			{
				// The player's status takes the values the start response returned, when it has
				// any.
				Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
			}
			// Input stays blocked until the leader's start voice finishes; then it is released and
			// the live stage loads.
			InputBlocker.Instance.Block();
			selectingUnit.GetLeader().Master.PlayVoice(CharacterVoiceType.LiveStageStart, delegate
			{
				InputBlocker.Instance.Release();
				go();
			});
		}
	}
}
