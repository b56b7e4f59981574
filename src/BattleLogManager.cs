using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System.Linq;
using UnityEngine;

public class BattleLogManager : SceneBase
{
	/// <summary>
	/// ユニチェンジフレーム.
	/// </summary>
	[SerializeField]
	private UnitChangeFrame unitChangeFrame;

	/// <summary>
	/// ボタングループ.
	/// </summary>
	[SerializeField]
	private ButtonGroupManager buttonGroupManager;
	
	/// <summary>
	/// ステータスゲージ
	/// </summary>
	[SerializeField]
	private StatusGauges statusGauges;

	/// <summary>
	/// バトルログ一覧のマネージャー.
	/// </summary>
	[SerializeField]
	private BattleLogListManager listManager;

	/// <summary>
	/// バトルボタン.
	/// </summary>
	private CommandButton battle;

	/// <summary>
	/// タイトルID.
	/// </summary>
	protected override Title title
	{
		get { return Title.UserBattleLog; }
	}

	/// <summary>
	/// 初期化時に実行される処理.
	/// </summary>
	void Start()
	{
		//最初の通信
		this.startConnection();
	}

	/// <summary>
	/// ネットワーク通信.
	/// </summary>
	private void startConnection()
	{
		//戦歴を取得
		var req = this.makeSceneRequest<ResBattleHistory>();

		req.OnSuccess += res =>
		{
			//ユニチェンするフレームのスプライトを生成.
			this.unitChangeFrame.Initialize(this.initTask);

			//ボタンを作る.
			this.createButton();

			// The list is built only after the frame and buttons have been queued on initTask, so
			// battle is assigned before MakeList's callback uses it.
			var dataList = res.historyList.Select(h => new BattleLogListData(h)).ToList();

			//初期化が終わった後.
			this.initTask.Enqueue(() =>
			{
				//リスト作成.
				this.listManager.MakeList(dataList, () =>
				{
					//バトルボタンをデータの有無で活性状態を切り替える.
					this.battle.IsEnabled = this.listManager.DataCount != 0;

					this.initTask.Next();
				});
			});

			//実行
			this.startTask();
		};

		//接続
		StartCoroutine(req.Connect());
	}

	/// <summary>
	/// ボタン作成.
	/// </summary>
	private void createButton()
	{
		//ボタングループを使ってボタンを作る.
		this.buttonGroupManager.AddButtonGroup(this.initTask,
			(button) =>
			{//バトルボタン.
				this.battle = button;
				// The user id is read when the button is pressed, so it follows whichever entry is
				// picked then.
				this.battle.SetUserBattle(() => this.listManager.PickupedData.History.userId);
			},
			(button) =>
			{//ユニット編集.
				button.SetUnitEdit();
			});
	}
}
