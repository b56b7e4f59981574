/*
 * Shows the screen before a boss battle. It reads the PreBossBattleLoadParameter handed over by
 * SceneManager and requests story or legend preparation data through it. It then fills in the boss
 * name, level, type, image and rewards. The background and BGM names from the response go into
 * fields that the overridden properties return, and SceneBase.startTask reads those properties, so
 * setCommon must run before startTask. Tapping battle requests the result with the same parameters
 * and loads the Battle scene.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PreBossManager : SceneBase
{
	[SerializeField] UnitChangeFrame unitChangeFrame;
	[SerializeField] Button unitChangeButton;
	[SerializeField] Button unitEditButton;
	[SerializeField] Button battleButton;
	[SerializeField] GaugeManager charismaGauge;
	[SerializeField] Image normalInfo;
	[SerializeField] RawImage bossImage;
	[SerializeField] Text bossName;
	[SerializeField] Text level;
	[SerializeField] Text type;
	[SerializeField] GameObject legendInfo;
	[SerializeField] Text winCount;
	[SerializeField] Text hp;
	[SerializeField] PreBossRewardPanel rewardPanel;

	protected override bool isOldDesign { get { return false; } }
	protected override bool hasTriangles { get { return false; } }
	protected override string bgmByName { get { return bgmName; } }
	protected override string backgroundByFileName { get { return bgFileName; } }

	string bgmName;
	string bgFileName;
	public PreBossBattleLoadParameter Param { get; private set; }

	void Start()
	{
		// The load parameter must be a PreBossBattleLoadParameter or a subclass, because the `as`
		// cast yields null otherwise. For User and unknown types nothing is requested, so
		// startTask never runs.
		Param = SceneManager.Instance.LoadParameter as PreBossBattleLoadParameter;
		switch (Param.Type)
		{
		case BattleManager.Type.Scenario:
			setStoryBoss();
			break;
		case BattleManager.Type.Legend:
			setLegendBoss();
			break;
		case BattleManager.Type.User:
		case BattleManager.Type._:
		default:
			break;
		}
	}

	void setStoryBoss()
	{
		// On failure, onLoadError aborts the scene load and destroys this scene.
		var request = Param.MakeRequest<ResStoryBossBattlePreparation>(onLoadError);
		request.OnSuccess += res =>
		{
			setCommon(res.bgImageName, res.bgmSoundName, res.leaderCardId);
			bossName.text = res.partyName;
			level.text = res.partyLevel.ToString();
			type.text = CardTypeMaster.GetByPK(res.partyType).TypeName;
			// The response type argument decides which battle result request is made and how its
			// response is parsed.
			battleButton.onClick.AddListener(() => OnTapBattle<ResStoryBossBattleResult>());
			rewardPanel.Initialize(Param.RewardDatas);
			startTask(() =>
			{
				var tuto = TutorialManager.Instance;
				// During the tutorial all three buttons stay disabled until the ADV ends. After
				// that only one is re-enabled and pointed at: the battle button, or the unit edit
				// button when the kind is BattlePre.
				if (tuto.InTutorial)
				{
					unitChangeButton.interactable = false;
					unitEditButton.interactable = false;
					battleButton.interactable = false;
					tuto.PlayADV(() =>
					{
						var button = tuto.Kind != TutorialKind.BattlePre ? battleButton : unitEditButton;
						button.interactable = true;
						TutorialPointerManager.Instance.ShowForClickButton(button.gameObject);
					}, true);
				}
			});
		};
		StartCoroutine(request.Connect());
	}

	void setLegendBoss()
	{
		var request = Param.MakeRequest<ResLegendBattlePreparation>(onLoadError);
		request.OnSuccess += res =>
		{
			// The user status from the response replaces the player's values before the screen
			// shows them.
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			var legendBoss = res.legendBoss;
			setCommon(legendBoss.bgImageName, legendBoss.bgmSoundName, legendBoss.bossId);
			normalInfo.enabled = false;
			legendInfo.SetActive(true);
			bossName.text = legendBoss.partyName;
			level.text = legendBoss.level.ToString();
			winCount.text = legendBoss.win.ToString();
			type.text = CardTypeMaster.GetByPK(legendBoss.partyType).TypeName;
			// HP is shown as full, so hp 5000 becomes "5000/5000".
			hp.text = legendBoss.hp + "/" + legendBoss.hp;
			battleButton.onClick.AddListener(() => OnTapBattle<ResLegendBattleResult>());
			// With no wins yet, the after-battle scenario file name is stored in the session.
			// Otherwise the key is deleted so that no name from an earlier boss is left behind.
			if (res.legendBoss.win == 0L)
			{
				var bossMaster = LegendScenarioMaster.GetByLegendId(res.legendBoss.legendId, LegendScenarioType.AfterBattle);
				var fileName = bossMaster.GetFileName();
				Player.Instance.SetSession(SessionKey.LegendBossScenarioFileName, fileName);
			}
			else
			{
				Player.Instance.DeleteSession(SessionKey.LegendBossScenarioFileName);
			}
			startTask();
		};
		StartCoroutine(request.Connect());
	}

	/// <summary>
	/// bossId selects the stand-up illustration. Story bosses pass leaderCardId and legend bosses
	/// pass bossId.
	/// </summary>
	void setCommon(string bgImageName, string bgmSoundName, long bossId = -1)
	{
		bgFileName = bgImageName;
		bgmName = bgmSoundName;
		var imageName = CardMaster.GetStandUpIllustFileName(bossId);
		// Queued in initTask ahead of the steps that startTask adds later, so the texture load
		// runs first.
		initTask.EnqueueLoadTexture(imageName, (texture) =>
		{
			bossImage.texture = texture;
		});
		unitChangeFrame.Initialize(initTask);
		var p = new UnitEditLoadParameter(true, UnitEditManager.EditType.Battle, 0L);
		unitEditButton.onClick.AddListener(() =>
		{
			SceneManager.Instance.LoadScene(Scene.UnitEdit, p);
		});
		unitEditButton.AddTapSE();
		battleButton.AddTapSE();
		charismaGauge.StartUpdate();
	}

	/// <summary>
	/// Both callers pass no onLoadError, so on error only the Ticker is switched back on.
	/// </summary>
	void OnTapBattle<T> (System.Action<Error> onLoadError = null) where T : BaseResponse, IResBattleResult
	{
		// The Ticker stays off while the request runs. It is re-enabled only on error; on success
		// the scene changes instead.
		Ticker.IsEnabled = false;
		var req = Param.MakeRequest<T>((e) =>
		{
			Ticker.IsEnabled = true;
			if (onLoadError != null)
			{
				onLoadError(e);
			}
		});
		req.OnSuccess += (resultRes) =>
		{
			TutorialPointerManager.Instance.Hide();
			// The battle's user status is applied before the Battle scene loads.
			// BattleLoadParameter carries the response, the battle type and the background file
			// name.
			resultRes.battle.result.userStatus.Apply();
			var param = new BattleLoadParameter(resultRes, Param.Type, bgFileName);
			SceneManager.Instance.LoadScene(Scene.Battle, param);
		};
		StartCoroutine(req.Connect());
	}
}
