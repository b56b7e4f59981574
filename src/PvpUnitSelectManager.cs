/*
 * Runs the PvP unit select screen, where the player picks a unit in a carousel before a timer runs
 * out and the choice is sent to matchmaking. Picking a unit updates selectedUnitId, the shown
 * stats and the leader portraits. The decide button or timer expiry calls matchConnection, and its
 * result comes back through checkRival. checkRival retries when there is no rival and plays the
 * rare boss effect first for a rare boss. Finally, loadPrepareScene stores session data and loads
 * the pre-live scene.
 */
using System;
using Donuts.Common;
using Donuts.Network;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットセレクトマネージャ
/// </summary>
public class PvpUnitSelectManager : SceneBase
{
	private const int TimeNumWidth = 60;
	private const float HideDuration = 0.2f;

	[SerializeField]
	private MessageBar messageBar;
	[SerializeField]
	private PvpUnitSelectChart chart;
	[SerializeField]
	private Button recommendButton;
	[SerializeField]
	private Button decideButton;
	[SerializeField]
	private PvpTimer timer;
	[SerializeField]
	private RawImage[] leaderPortraits;
	[SerializeField]
	private Button leftArrow;
	[SerializeField]
	private Button rightArrow;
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
	private Carousel carousel;
	[SerializeField]
	private LiveStageUnitNode nodeBase;
	[SerializeField]
	private PvpWaitingManager waitingManager;
	[SerializeField]
	private PvpRareBossEffect rareBossEffect;

	private NetworkModel.Chart chartData;
	private System.Collections.Generic.List<NetworkModel.UserUnit> unitList;
	private long selectedUnitId;
	private FrameTween[] portraitTweens;

	protected override bool hasBackBtn {
		get { return false; }
	}

	protected override bool hasMyPageBtn {
		get { return false; }
	}

	protected override bool isOldDesign {
		get { return false; }
	}

	protected override BgmID bgm {
		get
		{
			return BgmID.None;
		}
	}

	private void Start()
	{
		var param = SceneManager.Instance.LoadParameter as PvpUnitSelectLoadParameter;

		// Without a PvpUnitSelectLoadParameter, nothing on the screen is set up.
		if (param != null)
		{
			this.chartData = Player.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart);
			this.chartData.PlayBGM();
			// Only units with at least one active entry can be picked.
			this.unitList = Player.Instance.UserUnitList.Where(u => u.ActiveList.Any()).ToList();

			this.initialize((int)param.TimeLimit);
		}
	}

	private void initialize(int timeLimit)
	{
		this.waitingManager.Initialize();
		// Matchmaking results are handled by checkRival.
		this.waitingManager.OnSuccess += this.checkRival;
		this.chart.Initialize(this.chartData);

		this.messageBar.UpdateText(MessageID.PvpChooseUnit);

		this.timer.Initialize();
		this.decideButton.onClick.AddListener(
			() =>
			{
				SoundManager.Instance.PlaySE(SE.ButtonTap);
				matchConnection();
			}
		);
		// Recommend moves the carousel to the unit with the highest live stage attack for this
		// chart.
		this.recommendButton.onClick.AddListener(
			() => this.carousel.MovePickupAt(
				this.unitList.MaxIndex(u => u.CalculateLiveStageAtk(this.chartData))
			)
		);
		this.recommendButton.AddTapSE();

		var firstUnit = Player.Instance.GetSession<NetworkModel.UserUnit>(SessionKey.LiveStageUnit);
		var firstPickupIndex = 0;
		// Opens on the unit stored in the session, or else on the first unit.
		if (firstUnit != null)
		{
			firstPickupIndex = this.unitList.FirstIndexOf(u => u.userUnitId == firstUnit.userUnitId);
		}

		this.portraitTweens = GetComponentsInChildren<FrameTween>(true);

		new[] { tension, atk }.ForEach(t => t.Initialize(ImageString.Type.LiveStageUnit));

		this.initTask.Enqueue(
			() =>
			{
				this.leftArrow.onClick.AddListener(
					() => this.carousel.MovePickup(Carousel.MoveDir.Left)
				);
				this.rightArrow.onClick.AddListener(
					() => this.carousel.MovePickup(Carousel.MoveDir.Right)
				);

				// Exactly two units are doubled to four carousel entries. The copies share a
				// userUnitId, so either copy selects the same unit.
				if (this.unitList.Count() == 2)
				{
					this.unitList.AddRange(unitList);
				}

				this.carousel.Initialize(
					this.unitList.Select(u =>
						{
							var unit = u;
							var node = Instantiate(nodeBase);
							// Each node calls onPickupChange with its own unit when it becomes the
							// pickup.
							node.Initialize(u, (ChartType)chartData.MusicMaster.Type, () => onPickupChange(unit));
							return node;
						}).ToArray(),
					firstPickupIndex
				);

				this.initTask.Next();
			}
		);

		this.startTask(() =>
		{
			// When the timer expires it calls matchConnection, so the current selection is sent
			// automatically.
			this.timer.StartTimer(timeLimit,this.matchConnection);
			this.chartData.PlayBGM();
		});

		// startTask runs the queued carousel setup first and at once, so Nodes holds the units
		// here.
		if (this.carousel.Nodes.Length <= 1)
		{
			this.rightArrow.gameObject.SetActive(false);
			this.leftArrow.gameObject.SetActive(false);
		}
	}

	private void onPickupChange(NetworkModel.UserUnit unit)
	{
		var atk = unit.CalculateLiveStageAtk(this.chartData);
		this.unitId.text = unit.UnitIdString;
		this.unitName.text = unit.unitName;
		this.tension.SetText(unit.CalculateTension());
		this.atk.SetText(atk);

		// The bonus row is shown only if some card has a tension max effect.
		var isBuff = unit.ActiveList.Any(c => c.Master.CharacterMaster.IngEffect.IsTensionMax);
		this.atkBonus.transform.parent.gameObject.SetActive(isBuff);
		// This uses integer division: atk 1234 shows "+123".
		this.atkBonus.text = "+" + (atk / 10);

		// matchConnection sends this id, so the last picked unit is the one submitted.
		this.selectedUnitId = unit.userUnitId;

		this.showPortraits(unit);
	}

	private void showPortraits(NetworkModel.UserUnit unit)
	{
		// Fades the old portraits out over HideDuration while the new textures load, then swaps
		// them in.
		var task = new TaskQueue();
		var textures = new Texture[leaderPortraits.Length];
		leaderPortraits.ForEach(t => t.CrossFadeAlpha(0, HideDuration, false));

		for (int i = 0; i < 3; i++)
		{
			// Positions 1 to 3 fill textures 0 to 2. An empty position leaves a null slot, and
			// that portrait stays hidden.
			var card = unit.GetCardFromPosition(i + 1);
			if (card != null)
			{
				var index = i;
				task.EnqueueLoadTexture(
					card.Master.GetStandUpIllustFileName(),
					t => textures[index] = t
				);
			}
		}

		StartCoroutine(GameUtility.WaitSeconds(() => {
			this.hideAllPortrait();

			// This step is queued after the loads, so it runs only once every texture is loaded.
			task.Enqueue(() => {
				for (int i = 0; i < textures.Length; i++)
				{
					if (textures[i] != null)
					{
						this.leaderPortraits[i].texture = textures[i];
						this.leaderPortraits[i].gameObject.SetActive(true);
					}
				}

				// Only active tween objects replay, which leaves out hidden portraits.
				this.portraitTweens.ForEach(t =>
				{
					if (t.gameObject.activeSelf)
					{
						t.ReplayTween();
					}
				});
			});

			task.Start();
		}, HideDuration));
	}

	private void hideAllPortrait()
	{
		foreach(var image in leaderPortraits)
		{
			image.gameObject.SetActive(false);
		}
	}

	private void matchConnection()
	{
		// The countdown ends once matchmaking starts.
		this.timer.StopTimer();
		this.timer.gameObject.SetActive(false);

		this.waitingManager.Connect<NetworkModel.ResPvpLivePreparation>(
			() =>
			{
				var param = new DefaultParam();
				param.AddParam(new StringParam<long>("musicId", chartData.Master.MusicId));
				param.AddParam(new StringParam<long>("difficulty", chartData.Master.Difficulty));
				param.AddParam(new StringParam<long>("unitId", this.selectedUnitId));
				param.AddParam(new StringParam<long>("commentId", 0));
				return param;
			}
		);
	}

	private void checkRival(NetworkModel.IResPvpBase resBase)
	{
		var res = resBase as NetworkModel.ResPvpLivePreparation;
		// If no rival is found yet, matchmaking is called again.
		if (res.rivalPvpEventStatus != null)
		{
			// Rival types other than User, Cpu and RareBoss do nothing.
			switch ((RivalType)res.rivalPvpEventStatus.rivalType)
			{
				case RivalType.User:
				case RivalType.Cpu:
					loadPrepareScene(res);
					break;

				case RivalType.RareBoss:
					showRareBossEffect(res);
					break;
			}
		}
		else
		{
			this.matchConnection();
		}
	}

	private void showRareBossEffect(NetworkModel.ResPvpLivePreparation res)
	{
		this.waitingManager.HideWaitingInfo();
		this.rareBossEffect.Play(() => loadPrepareScene(res));
	}

	private void loadPrepareScene(NetworkModel.ResPvpLivePreparation res)
	{
		// First throws if the selected unit is no longer in the user's list.
		var unit = Player.Instance.UserUnitList.First(u => u.userUnitId == this.selectedUnitId);
		Player.Instance.SetSession(SessionKey.LiveStageUnit, unit);
		Player.Instance.SetSession(SessionKey.PvpRival, res.rivalPvpEventStatus);
		// Copies the star status into the existing session object rather than replacing it.
		Copier.CopyProperty(
			res.userPvpEventStarStatus,
			Player.Instance.GetSession<NetworkModel.UserPvPEventStatus>(SessionKey.PvpUserEventStatus)
		);

		var param = new PvpPrepareLoadParameter(res);
		SceneManager.Instance.LoadScene(Scene.PvpPreLive, param);
	}
}
