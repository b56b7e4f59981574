/*
 * Runs the top page of the team battle: it fetches the main battle data, then wires the page's
 * buttons and initializes the gauge, menu and bonus display from that one response. Setup steps
 * run through the shared initTask queue. The first menu panel is shown only after every queued
 * step, including hiding all panels, has finished. When the page is loaded with a shop-back
 * parameter, its panel type is reopened; otherwise the Status panel opens. ConnectTeamBattleItem
 * sends an item-use request and refreshes the player's items before the optional callback.
 */
using Donuts;
using System;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Network;
using UnityEngine.Events;
using Consts;

/// <summary>
/// PerforMatchTopManager
/// パーフォーマンスマッチトップページマネージャー
/// </summary>
public class  PerforMatchTopManager : PerforMatchSceneBase
{
	[SerializeField] Button nextButton;					//攻撃に進むボタン
	[SerializeField] PerforMatchTopMenu menuManager;		//メニュー画面のマネージャー
	[SerializeField] Button itemButton;						//アイテムボタン
	[SerializeField] Button unitButton;                     //編成ボタン
	[SerializeField] Button menuButton;						//メニューボタン
	[SerializeField] PerforMatchEpGauge gaugeManager;		//ゲージのマネージャー
	[SerializeField] PerforMatchTopBonus bonusManager;		//ボーナスのマネージャー

	PerforMatchTopMenu.PanelType firstViewPanel; //メニューで最初に表示するパネルタイプ

	/// <summary>
	/// イニシャル処理の開始
	/// </summary>
	void Start()
	{

		// Null unless the page was loaded with a PerforMatchShopBackLoadParameters, such as the
		// one the item button registers before opening the shop.
		PerforMatchShopBackLoadParameters param = SceneManager.Instance.LoadParameter as PerforMatchShopBackLoadParameters;
		var request = makeSceneRequest<ResTeamBattleMain>();
		request.OnSuccess += (res) =>
		{
			commonData = res;
			if(param != null)
			{
				firstViewPanel = param.panelType;
			}
			else
			{
				firstViewPanel = PerforMatchTopMenu.PanelType.Status;
			}
			
			// initialize reads commonData, so it runs only after the response has arrived and been
			// stored.
			initialize();
		};
		StartCoroutine(request.Connect());
		
	}
		

	/// <summary>
	/// 初期化
	/// </summary>
	void initialize()
	{
		//シーンの戻る処理の設定
		newReturner.SetBackAction(() =>
		{
			SceneManager.Instance.LoadScene(Scene.PerforMatchEntry);
		});

		//ユニットタイプアイコンの設定
		setupUnitTypeIcon();

		//イベントCPのアップデート
		Player.Instance.EventCP.UpdateForPerforMatch(commonData.teamBattleUserStatus.eventCp, commonData.eventCpRecoverySecond);
		gaugeManager.Initialize(initTask, commonData.teamBattleUserStatus.eventCp, commonData.eventCpRecoverySecond);

		//メニュー画面の初期化
		menuManager.Initialize(initTask, commonData);
		menuButton.onClick.AddListener(() => menuManager.Show());
		menuButton.AddTapSE();

		//アイテム画面に遷移
		itemButton.onClick.AddListener(() =>
		{
			// Registers Status as the back parameter; Start reads a parameter of this type to
			// choose the panel to open.
			var param = new PerforMatchShopBackLoadParameters(PerforMatchTopMenu.PanelType.Status);
			SceneManager.Instance.ChangeBackParameter(param);
			var shopParam = new ShopLoadParameter(ItemCategory.EventItem, null);
			SceneManager.Instance.LoadScene(Scene.Shop,shopParam);
		});
		itemButton.AddTapSE();

		//編成画面に遷移
		unitButton.onClick.AddListener(() =>
		{
			PerforMatchUnitLoadParameters param = new PerforMatchUnitLoadParameters(false);
			SceneManager.Instance.LoadScene(Scene.PerforMatchUnit, param);
		});
		unitButton.AddTapSE();

		//次へボタンの初期化　→　攻撃対象選択画面に遷移
		nextButton.onClick.AddListener(() =>
		{
			// Zero or negative energy shows a shortage popup instead of moving on.
			if (gaugeManager.UserEpGaugeNum <= 0){
				SimplePopup.OkMessageWindow(MessageID.PerforMatchEnergyShortage);
			} else{
				SceneManager.Instance.LoadScene(Scene.PerforMatchAttackSelect);
			}
		});
		nextButton.AddTapSE();

		//賞与処理の初期化
		bonusManager.Initialize(initTask, commonData);
		// Queued after the Initialize calls above, so panels are hidden only after their setup has
		// been queued.
		initTask.Enqueue(() =>
		{
			menuManager.HideAllPanels();
			initTask.Next();
		});
		//メニューは全Initializeが終わってから表示する
		startTask(()=>{
			// The cast works because PanelType's order matches the panels array.
			menuManager.PerforMatchTopBases[(int)firstViewPanel].Show(false);
		});
	}

    /// <summary>
    /// アイテム使用リクエスト
    /// </summary>
    /// <param name="itemData">Item data.</param>
    /// <param name="callback">Callback.</param>
    public void ConnectTeamBattleItem(ItemListData itemData,Action<ResTeamBattleItem> callback = null)
	{
		var request = ApiClient.Instance.MakeRequest<ResTeamBattleItem>(
	  		new StringParam<long>("itemId", itemData.Master.ItemId),
	  		new StringParam<long>("battleId", 0)
		);

        request.OnSuccess += (res) =>
        {
			Player.Instance.AddItems(res.userItemList);

			// Runs after the new item list has been added, so the shown count reflects the
			// server's result.
			itemData.UpdateCurrentItemNum();
			
			if(callback != null)
			{
				callback(res);
			}

		};
        StartCoroutine(request.Connect());
	}



		
}
