/*
 * Shows the player's first event unit and the list of opponents for a PerforMatch challenge. The
 * opponent list is requested first, and all setup runs in the success callback. Card-face textures
 * and list creation are queued on initTask, which startTask then runs.
 */
using Donuts.Common;
using Donuts.Network;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パフォーマンスマッチの挑戦相手選択シーンマネージャークラス
/// </summary>
public class PerforMatchAttackSelectManager : PerforMatchSceneBase {
	/// <summary>
	/// ユニットの数字の幅
	/// </summary>
	const int UnitNumberWidth = 15;
	/// <summary>
	/// ユニットの名前
	/// </summary>
	[SerializeField]
	Text unitName = null;
	/// <summary>
	/// ユニットの攻撃力
	/// </summary>
	[SerializeField]
	ImageString unitAtk = null;
	/// <summary>
	/// ユニットのHP
	/// </summary>
	[SerializeField]
	ImageString unitHp = null;
	/// <summary>
	/// ユニットのコスト
	/// </summary>
	[SerializeField]
	ImageString unitCp = null;
	/// <summary>
	/// ユニットのカード表面アイコン
	/// </summary>
	[SerializeField]
	RawImage[] unitIcons = null;
	/// <summary>
	/// ユニット選択画面への遷移ボタン
	/// </summary>
	[SerializeField]
	Button unitButton = null;
	/// <summary>
	/// 挑戦相手リストマネージャー
	/// </summary>
	[SerializeField]
	AttackSelectListManager listManager = null;

	void Start() {
		// Nothing is set up until the opponent list response arrives.
		var req = makeSceneRequest<ResTeamBattleGetAttackList>();
		req.OnSuccess += initialize;
		StartCoroutine(req.Connect());
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="res">挑戦相手リストAPIのレスポンス</param>
	void initialize(ResTeamBattleGetAttackList res) {
		setupUnitTypeIcon();
		unitAtk.Initialize(ImageString.Type.LiveStageUnit);
		unitHp.Initialize(ImageString.Type.LiveStageUnit);
		unitCp.Initialize(ImageString.Type.LiveStageUnit);
		unitAtk.Width = UnitNumberWidth;
		unitHp.Width = UnitNumberWidth;
		unitCp.Width = UnitNumberWidth;
		// Only the first unit in the event unit list is shown.
		UserEventUnit unit = SingletonBase<Player>.Instance.UserEventUnitList[0];
		unitName.text = unit.unitName;
		unitAtk.SetText(unit.GetTotalAtk());
		unitHp.SetText(unit.GetTotalHP());
		unitCp.SetText(unit.GetTotalCost());
		for(int i = 0; i < unitIcons.Length; i++) {
			// Each loop pass gets its own copy of the index, because the texture callback runs
			// later.
			var index = i;
			// The card position passed is index + 1, so each icon slot maps to one position.
			var path = unit.GetCardFromPosition(1, index + 1).Master.GetCardFaceFileName();
			initTask.EnqueueLoadTexture(path, t => unitIcons[index].texture = t);
		}
		unitButton.onClick.AddListener(() => {
			var loadParameter = new PerforMatchUnitLoadParameters(false);
			SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.PerforMatchUnit, loadParameter);
		});
		unitButton.AddTapSE();
		initTask.Enqueue(() => {
			var datas = res.teamBattleAttackList.Select(d => new AttackSelectListData(d)).ToList();
			// initTask.Next is passed so the queue moves on only after the list has been built.
			listManager.MakeList(datas, initTask.Next, 0.0f, 0.0f, -1.0f, -1.0f);
		});
		// Runs the queued texture loads and list creation in order.
		startTask();
	}
}
