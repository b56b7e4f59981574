/*
 * Shows a battle's outcome and rewards and offers the follow-up buttons. Start reads the result
 * from the load parameter, decides win or loss from winOrLose and fills the experience and money
 * labels at once. It then queues the character image, the reward item list and the command buttons
 * on initTask, in that order. The level-up animation and the tutorial hook run once the start task
 * completes. Which buttons appear depends on the tutorial state, the battle type and, for scenario
 * and legend battles, whether a follow-up scenario exists; that last check also decides whether
 * the my-page button is offered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;

public class BattleResultManager : SceneBase
{
	// constants ///////////////////////////////////////////////////////////
	public enum WinOrLose
    {
        /// <summary>
        /// Compared with result.winOrLose; any value other than 1 counts as a loss.
        /// </summary>
        Win = 1,	// 勝利
        Lose		// 負け
    }
    
	// creator
	[SerializeField] private ButtonGroupManager		buttonGroupManager;
	[SerializeField] private RewardItemListManager	listManager;
	[SerializeField] private Text					rewardExp;
	[SerializeField] private Text					nextExp;
	[SerializeField] private Text					rewardMoney;
	[SerializeField] private Text					totalMoney;
	[SerializeField] private Image					winOrLoseWord;
	[SerializeField]
	private AdvChara	winOrLoseChar;
	[SerializeField] private Sprite					winSprite;
	[SerializeField] private Sprite					loseSprite;
	[SerializeField] private CommentButton			commentButton;
	[SerializeField] private FriendRelationButton	relationButton;
	[SerializeField] private LevelUpAnimationManager	levelUp;
	[SerializeField] private BattleResultTutorial		battleResultTutorial;

    private const string	CharacterWinImage  = "adv_chara_002_05_01";
    private const string	CharacterLoseImage = "adv_chara_002_03_05";


	protected override Title	title		{ get { return Title.BattleResult; } }
	protected override bool		hasBackBtn	{ get { return false; } }
	protected override bool		hasMyPageBtn{ get { return hasMyPageButton; } }
	
	
	// private members /////////////////////////////////////////////////////
	private BattleLoadParameter			param;
	private NetworkModel.Result			result;
	private bool didWin;

	/// <summary>
	/// Defaults to true and is cleared when a follow-up scenario button replaces the normal
	/// choices.
	/// </summary>
	private bool hasMyPageButton = true;


	// mono behaviour //////////////////////////////////////////////////////
	private void Start()
	{
		this.param		= SceneManager.Instance.LoadParameter as BattleLoadParameter;
		this.result		= this.param.response.battle.result;
		this.didWin		= this.result.winOrLose == (int)WinOrLose.Win;
		
		this.setReward();
		this.showWinOrLose();
		this.setRewardItem ();
		this.initButtonGroup();

		// Runs after the queued image, list and button steps; the level-up animation plays only
		// when the result sets levelUpFlg.
		startTask(() =>
		{
			Ticker.IsEnabled = true;
			battleResultTutorial.SceneLoaded.Invoke();
			if (this.result.levelUpFlg)
			{
				this.levelUp.Play();
			}
		});
	}

	private void setReward()
	{
		// Appends to the labels' existing text, so any prefix is kept. N0 adds group separators,
		// so 12345 shows as 12,345 under an English culture.
		this.nextExp.text  += string.Format("{0:N0}", SingletonBase<Player>.Instance.CalculateNextExp());
		this.totalMoney.text += string.Format("{0:N0}", this.result.userStatus.money);

		// Without a reward object the reward labels keep their existing text; with one they are
		// overwritten, for example with +1,200.
		if (this.result.reward != null)
		{
			this.rewardExp.text		= string.Format("+{0:N0}", this.result.reward.rewardExp);
			this.rewardMoney.text	= string.Format("+{0:N0}", this.result.reward.rewardMoney);
		}
	}
	
	private void setRewardItem ()
	{
		var items = new List<RewardItemListData>();
		// A null item list yields an empty list, which is still passed to MakeList.
		if (this.result.rewardItemList != null)
		{
			foreach (var rewardItem in this.result.rewardItemList)
			{
				var item = new RewardItemListData(rewardItem.rewardType, rewardItem.rewardId, rewardItem.rewardNum, rewardItem.isSell);
				items.Add(item);
			}
		}

		this.initTask.Enqueue(() =>
		{
			// Next is passed as the completion callback, so the queue continues once the list is
			// built.
			this.listManager.MakeList(items, this.initTask.Next);
		});
	}

	private void showWinOrLose()
	{
		this.winOrLoseWord.sprite = 
            (this.didWin == true) ?
			this.winSprite : this.loseSprite;
		// Resizes the image to the chosen sprite's own size.
		this.winOrLoseWord.SetNativeSize();

        // Called before the SetChara step is queued, so anything it queues runs first.
        AdvChara.Initialize(this.initTask);
        this.initTask.Enqueue(() =>
        {
            this.winOrLoseChar.SetChara(
            	(this.didWin == true) ?
				CharacterWinImage : CharacterLoseImage);
            this.initTask.Next();
        });
	}

	#region CreateCommandButton
	/// <summary>
	/// The tutorial gets only the Next button. Outside it, the switch handles Scenario, User and
	/// Legend, and any other type adds no button group here.
	/// </summary>
	private void initButtonGroup()
	{
		if (SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			this.createNextButton();
			return;
		}

		switch (this.param.type) {
		case BattleManager.Type.Scenario:
			this.createCommandButtonScenario();
			break;
		case BattleManager.Type.User:
			this.createCommandButtonUser();
			break;
		case BattleManager.Type.Legend:
			this.createCommandButtonLegend();
			break;
		}
	}

	private void createCommandButtonScenario()
	{
		// A non-zero scenarioId means a scenario follows this battle.
		var response = this.param.response as NetworkModel.ResStoryBossBattleResult;

		// When a scenario follows, the only button plays it and then opens the normal map without
		// an interval, after setting a MapManager flag; the my-page button is withdrawn.
		if (response.scenarioId != 0)
		{
			this.hasMyPageButton = false;
			var fileName = ScenarioMaster.GetByPK(response.scenarioId).TxtPath;
			this.buttonGroupManager.AddButtonGroup(this.initTask,
				(button) =>
				{
					button.SetScenario(fileName, AdvPlayer.SkipType.HasRecollection, () =>
					{
						MapManager.CheckTwitterShare = true;
						var param = new MapLoadParameter(MapType.Normal);
						SceneManager.Instance.LoadScene(Scene.Map, param, hasInterval:false);
					});
				});
		}
		else if (this.didWin == true)
		{
			// A win without a scenario offers the present box, scouting on the auto map and
			// continuing the battle.
			this.buttonGroupManager.AddButtonGroup(this.initTask,
				(button) => button.SetPresentBox(),
				(button) =>
				{
                    button.ChangeType(Title.ScoutSelectCity, MessageID.ButtonLabelScout);
                    button.LoadOnTap(Scene.Map, new MapLoadParameter(MapType.Auto));
				},
				this.createContinueBattleButton
			);
		}	
		else
		{
			// A loss offers going back to the battle stage, the lesson or the gacha.
			this.buttonGroupManager.AddButtonGroup(this.initTask,
				(button) =>
				{
					button.ChangeType(Title.BattleStage, MessageID.ButtonLabelBattle);
					button.ButtonTapped += () => { SceneManager.Instance.Back(); };
				},
				(button) =>
				{
					button.ChangeType(Title.ProduceLesson, MessageID.ButtonLabelProduce);
					button.ButtonTapped += () => 
					{
						SceneManager.Instance.LoadScene(Scene.ProduceLesson);
					};
				},
				(button) =>
				{
					button.ChangeType(Title.Gacha, MessageID.ButtonLabelGacha);
					button.ButtonTapped += () => 
					{
						SceneManager.Instance.LoadScene(Scene.Gacha);
					};
				}
			);
		}	
	}

	private void createCommandButtonUser()
	{
		var response = this.param.response as NetworkModel.ResUserBattleResult;
			
		// Both the friend and comment buttons target the opponent's user id from the response.
		this.relationButton.UpdateData(response.enemyUserStatus.userId, 0, NetworkModel.RelationType.NoRelation);
		this.commentButton.UpdateData (response.enemyUserStatus.userId);
		
		this.buttonGroupManager.AddButtonGroup(this.initTask,
			(button) =>
			{
				button.ChangeType(Title.OtherPlayersInfo, MessageID.ButtonLabelGreeting);
				button.ButtonTapped += this.commentButton.ShowCommentEditPopup;
			},
			(button) =>
			{
				button.ChangeType(Title.FriendRequest, MessageID.ButtonLabelFriendRequest);
				button.ButtonTapped += this.relationButton.CreateRequest;
			},
				
			(button) =>
			{
				button.ChangeType(Title.BattleStage, MessageID.ButtonLabelContinueBattle);
				button.LoadOnTap(Scene.UserBattleCollectSetSelect, null);
			});
	}

	private void createCommandButtonLegend()
	{
		var key = SessionKey.LegendBossScenarioFileName;
		// Reading the session value with delete:true also removes it, so the scenario file name is
		// used once; the default is null.
		var fileName = SingletonBase<Player>.Instance.GetSession<string>(key, null, delete:true);

		// The my-page button is offered only when no scenario follows.
		this.hasMyPageButton = string.IsNullOrEmpty(fileName);

		// A loss offers the legend boss map and continuing the battle, whatever the session held.
		if (this.didWin == false)
		{
			this.buttonGroupManager.AddButtonGroup(this.initTask,
				this.createLegendBossButton,
				this.createContinueBattleButton
			);
			return;
		}

		// A win with no scenario offers the episode top, the present box, the legend boss and
		// continuing the battle; otherwise a single button plays the scenario and then opens the
		// legend map.
		if (string.IsNullOrEmpty(fileName))
		{
			this.buttonGroupManager.AddButtonGroup(this.initTask,
				(button) =>
				{
		 			button.ChangeType(Title.ScenarioTop, MessageID.ButtonLabelEpisode);
					button.LoadOnTap(Scene.EpisodeTop, null);
				},
				(button) => button.SetPresentBox(),
				this.createLegendBossButton,
				this.createContinueBattleButton
			);
		}
		else
		{
			this.buttonGroupManager.AddButtonGroup(this.initTask, (button) =>
			{
				button.SetScenario(fileName, AdvPlayer.SkipType.HasRecollection, () =>
				{
					var param = new MapLoadParameter(MapType.Legend);
					SceneManager.Instance.LoadScene(Scene.Map, param, hasInterval: false);
				});
			});
		}
	}

	/// <summary>
	/// Shared by the legend loss and win groups; opens the map in legend mode.
	/// </summary>
	private void createLegendBossButton(CommandButton button)
	{
		var param = new MapLoadParameter(MapType.Legend);
		button.ChangeType(Title.LegendBoss, MessageID.ButtonLabelLegendBoss);
		button.LoadOnTap(Scene.Map, param);
	}

	/// <summary>
	/// The tap only plays the animation, and navigation happens afterwards. button.Show is added to
	/// OnAbortLoad before Back, so an aborted load shows the button again.
	/// </summary>
	private void createContinueBattleButton(CommandButton button)
	{
		button.ChangeType(Title.BattleStage, MessageID.ButtonLabelContinueBattle);
		button.ButtonTapped += button.PlayAnimation;
		button.AfterAnimation += () =>
		{
			SceneManager.Instance.OnAbortLoad += button.Show;
			SceneManager.Instance.Back();
		};
	}
	
	/// <summary>
	/// Button used only in the tutorial. Its object is handed to the tutorial, and after its
	/// animation the tutorial's NextButtonClicked event fires, with an abort handler registered
	/// first that shows the button and its pointer again.
	/// </summary>
	private void createNextButton()
	{
		this.buttonGroupManager.AddButtonGroup(this.initTask,
			(button) =>
			{
				button.ChangeType(Title.NoFile31, MessageID.ButtonLabelNext);
				button.ButtonTapped += button.PlayAnimation;
				button.AfterAnimation += delegate
				{
					SceneManager.Instance.OnAbortLoad += () =>
					{
						button.Show();
						TutorialPointerManager.Instance.ShowForClickButton(button.gameObject);
					};
					this.battleResultTutorial.NextButtonClicked.Invoke();
				};
				
				this.battleResultTutorial.NextButton = button.gameObject;
			}
		);
	}
	#endregion CreateCommandButton
}
