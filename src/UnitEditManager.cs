/*
 * Drives the unit editing screen. All of the player's units, sorted by ID, become tab menu nodes,
 * and activating a node loads that unit's name, cards and flag buttons into the editor. Name edits
 * and flag changes mark the screen changed by enabling the save button. Saving sends the unit's
 * ID, name, flag bits and card positions, then copies the server's unit back and reapplies the
 * main, appeal and defense holders named in the reply. Those holders are recorded in
 * prevFlagUnitDic as the baseline that unsaved flag changes are compared with and restored to when
 * the user declines to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class UnitEditManager : TabListSceneBase
{
	/// <summary>
	/// Normal stays on screen after saving; Battle goes back after saving; Live also preselects the
	/// unit stored in the live session and writes the saved unit back into it.
	/// </summary>
	public enum EditType
	{
		Normal,
		Battle,
		Live,
	}
	
	// ヘルプボタン
	[SerializeField]
	private Button helpButton;

	// ユニットID表示
	// NOTE: 名前が紛らわしい
	[SerializeField]
	private Text unitId;

	/// <summary>
	/// 編集画面遷移パラメータ
	/// </summary>
	private UnitEditLoadParameter param;

	/// <summary>
	/// ユニット名(ID + name)表示
	/// </summary>
	[SerializeField]
	private InputField unitName;

	/// <summary>
	/// カード配置シーン
	/// </summary>
	[SerializeField]
	private UnitEditCardManager cardManager;

	/// <summary>
	/// チュートリアル
	/// </summary>
	[SerializeField]
	private UnitEditTutorial tutorialManager;

	/// <summary>
	/// ユニットを追加するボタン
	/// </summary>
	[SerializeField]
	private Button addUnitButton;

	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	private Button backButton;

	/// <summary>
	/// 保存ボタン
	/// </summary>
	[SerializeField]
	private Button saveButton;

	/// <summary>
	/// In Battle and Live modes this button is shown and replaces saveButton, so every later use of
	/// saveButton, IsChanged included, refers to it.
	/// </summary>
	[SerializeField]
	private Button saveBackButton;

	/// <summary>
	/// 応援にするメニューボタン
	/// </summary>
	[SerializeField]
	private Button setAppealButton;

	/// <summary>
	/// 応援アイコン
	/// </summary>
	[SerializeField]
	private Image appealIcon;

	/// <summary>
	/// 応援フラグサブテキスト(設定する/解除する)
	/// </summary>
	[SerializeField]
	private Text appealSubText;

	/// <summary>
	/// 応援フラグ有効時に表示されるイメージのカラー
	/// </summary>
	[SerializeField]
	private Color appealColor;

	/// <summary>
	/// 守備にするメニューボタン
	/// </summary>
	[SerializeField]
	private Button setDefenseButton;

	/// <summary>
	/// 守備アイコン
	/// </summary>
	[SerializeField]
	private Image defenseIcon;

	/// <summary>
	/// 守備フラグサブテキスト(設定する/解除する)
	/// </summary>
	[SerializeField]
	private Text defenseSubText;

	/// <summary>
	/// 守備フラグ有効時に表示されるイメージのカラー
	/// </summary>
	[SerializeField]
	private Color defenseColor;

	/// <summary>
	/// じゃっくチームチェックボタン
	/// </summary>
	[SerializeField]
	private UnitEditJackButton jackTeamCheckButton;

	/// <summary>
	/// 全ての所持ユニットリスト
	/// </summary>
	private List<UserUnit> unitList;

	/// <summary>
	/// オープンしたときの応援フラグが立っているユニットを保存する辞書
	/// </summary>
	private Dictionary<UnitFlag, UserUnit> prevFlagUnitDic = new Dictionary<UnitFlag, UserUnit>();

	/// <summary>
	/// ユニットデータ
	/// NOTE: 現在編集中のユニット
	/// </summary>
	public UserUnit Data { get; private set; }

	protected override Title firstViewId
	{
		get { return Title.UnitEdit; }
	}

	/// <summary>
	/// There is no separate dirty flag: the save button's interactable state is the changed state.
	/// </summary>
	public bool IsChanged
	{
		get { return saveButton.interactable; }
		set { saveButton.interactable = value; }
	}

	void Start()
	{
		// Sorted by userUnitId; menu node indices map directly into this list, and Activate
		// depends on that.
		unitList =
			SingletonBase<Player>.Instance.UserUnitList.OrderBy(u => u.userUnitId)
				.ToList();

		addUnitButton.onClick.AddListener(showAddUnitPopup);
		addUnitButton.AddTapSE();
		setAppealButton.onClick.AddListener(() => addFlag(UnitFlag.Appeal));
		setAppealButton.AddTapSE();
		
		setDefenseButton.onClick.AddListener(() => addFlag(UnitFlag.Defense));
		setDefenseButton.AddTapSE();

		// Without a suitable parameter, a default one is used: help allowed, Normal mode, team 0.
		param = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as UnitEditLoadParameter ?? new UnitEditLoadParameter();

		// Existing back listeners are removed so backing out always passes through the save
		// confirmation.
		backButton.onClick.RemoveAllListeners();
		backButton.onClick.AddListener(
			() => saveConfirm(() => SingletonMonoBehaviour<SceneManager>.Instance.Back()));
		backButton.AddCancelSE();

		// ボタンを2種類取得してしまっているため、表示状態に応じて処理を実行するように修正
		Action onFinishSave = () => { IsChanged = false; };
		 // By default the unit with the main flag is selected first.
		 Func<UserUnit, bool> defaultSetter = unit => unit.IsMain; 

		switch (param.EditType)
		{
		case EditType.Live:
			// メイン以外が選択されてしまう場合があったので、ライブで使用していたユニットを取得
			long liveUnitId = SingletonBase<Player>.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit, unitList[0], false).userUnitId;
			defaultSetter = unit => unit.userUnitId == liveUnitId;
			onFinishSave += () => SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageUnit, Data);
			// Falls through to Battle so Live also gets go-back-after-save and the save-and-back
			// button.
			goto case EditType.Battle;

		case EditType.Battle:
			onFinishSave += () => SingletonMonoBehaviour<SceneManager>.Instance.Back();
			saveBackButton.gameObject.SetActive(true);
			// The field is reassigned before listeners are attached below, so the save handler and
			// IsChanged both use the visible button.
			saveButton = saveBackButton;
			break;
		}

		saveButton.AddTapSE();
		// onFinishSave is composed per mode: Normal only clears IsChanged; Battle clears it and
		// goes back; Live clears it, stores Data in the session and goes back.
		saveButton.onClick.AddListener(() => save(onFinishSave));
		// Finishing any name edit marks the unit changed, even if the text is the same.
		unitName.onEndEdit.AddListener(_ => IsChanged = true);
		jackTeamCheckButton.Initialize(param.jackTeamId);

		// The first unit matching defaultSetter becomes the initially active menu node.
		var index = unitList.FirstIndexOf(defaultSetter);
		this.initialize(unitList.Select(u => new UnitEditMenuNode.UnitData(u)).ToArray(), index);
		helpButton.AddTapSE();
		helpButton.onClick.AddListener(() =>
		{
			if (param.CanOpenHelp)
			{
				helpButton.GetComponent<HelpOpener>().Open();
			}
			else
			{
				SimplePopup.OkMessageWindow(MessageID.CantOpenHelp, null);
			}
		});
		// The tutorial runs as the final task once initialization has started.
		startTask(tutorialManager.Play);
	}
	
	/// <summary>
	/// 指定されたユニットフラグを設定する.
	/// 現在主力, 応援, 守備ユニットに設定されているものと同じならば無視. 
	/// </summary>
	/// <param name="flag">設定するフラグ</param>
	private void addFlag(UnitFlag flag)
	{
		// 同じならば無視
		if (Data == prevFlagUnitDic[flag])
		{
			// Tapping a flag that the current unit already held at the baseline does nothing, so a
			// baseline holder cannot clear its own flag.
			return;
		}
		// 現在全てのカードが空ならば自身の主力, 応援, 守備フラグは変えない
		// NOTE: 主力等に設定できるのはMaxコスト30以上のユニットであり, 空ユニットが主力等になると, 前線表示,
		//コスト表示に使用されるMasterCostMax, CostMaxで「EXCEPTION_ITEM_NOT_FOUND」となる
		if (this.cardManager.Cards.All(c => c.Data == null) && !Data.HasFlag(flag))
		{
			// With every card slot empty, the unit may not take a new flag, though a flag it
			// already took can still be returned.
			return;
		}
		
		// If Data has the flag but is not the baseline holder, it took the flag during this edit,
		// so the flag is set back on the baseline holder; otherwise Data receives it.
		var data = Data.HasFlag(flag) ? prevFlagUnitDic[flag] : Data;
		data.SetFlag(flag);

		updateFlagButtons();
		// Every node refreshes its icons because a flag change can affect two units at once.
		this.menu.ForEach(n => (n as UnitEditMenuNode).UpdateFlag());
		IsChanged = true;
	}

	/// <summary>
	/// UI上のフラグ設定ボタンを設定
	/// </summary>
	private void updateFlagButtons()
	{
		// The colours are inverse: when a flag is on, the button takes the flag colour and the
		// icon turns white. The subtext names the action a tap would perform.
		var offColor = Color.white;

		var appealActive = Data.IsAppeal;
		setAppealButton.image.color = !appealActive ? offColor : this.appealColor;
		appealIcon.color = !appealActive ? this.appealColor : offColor;
		MessageID subText = !appealActive ? MessageID.UnitEditFlagButtonActive : MessageID.UnitEditFlagButtonDeactive;
		appealSubText.text = MessageManager.GetMessage(subText);

		var defenseActive = Data.IsDefense;
		setDefenseButton.image.color = !defenseActive ? offColor : this.defenseColor;
		defenseIcon.color = !defenseActive ? this.defenseColor : offColor;
		subText = !defenseActive ? MessageID.UnitEditFlagButtonActive : MessageID.UnitEditFlagButtonDeactive;
		defenseSubText.text = MessageManager.GetMessage(subText);
	}
	
	/// <summary>
	/// 保存確認ポップアップ
	/// </summary>
	private void saveConfirm(Action onFinish)
	{
		// With nothing changed, the pending action runs at once without a popup.
		if (!IsChanged)
		{
			onFinish();
			return;
		}

		BasePopUp<SimplePopup>.CreateInstance((popup) =>
		{
			popup.AddTitle();
			popup.AddTopInformation(MessageID.EditSaveConfirm);
			popup.AddButton(
				new SimplePopup.ButtonConfig(MessageID.ButtonLabelYes, () => save(onFinish)),
				new SimplePopup.ButtonConfig(MessageID.ButtonLabelDontSave,
					() =>
					{
						// 保存しない場合は, 応援フラグ, 守備フラグを過去の状態に戻す
						prevFlagUnitDic[UnitFlag.Main].SetFlag(UnitFlag.Main);
						// Declining to save reapplies each flag to its baseline holder and
						// refreshes the nodes; Cancel does nothing, so the pending switch or back
						// action is dropped.
						prevFlagUnitDic[UnitFlag.Appeal].SetFlag(UnitFlag.Appeal);
						prevFlagUnitDic[UnitFlag.Defense].SetFlag(UnitFlag.Defense);
						this.menu.ForEach(n => (n as UnitEditMenuNode).UpdateFlag());
						onFinish();
					}),
				new SimplePopup.ButtonConfig(MessageID.ButtonLabelCancel)
			);
		});
	}

	/// <summary>
	/// 保存処理
	/// </summary>
	private void save(Action onFinish)
	{
		// Each card slot sends its userCardId or 0 when empty, and an extra 0 is inserted at the
		// front: cards A, empty, B give [0, A, 0, B].
		var list = this.cardManager.Cards.Select(c => c.Data != null ? c.Data.userCardId : 0L).ToList();
		list.Insert(0, 0L);
	    
        if (param != null
            && param.EditType == UnitEditManager.EditType.Battle )
            {
                // In Battle mode the edited unit is made main before sending, so unitFlg includes
                // the main flag.
                Data.SetFlag(UnitFlag.Main);
            }
	   
		var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResUnitEditResult>(
			new StringParam<long>("userUnitId", Data.userUnitId),
			new StringParam<string>("unitName", this.unitName.text),
			new StringParam<long>("unitFlg", Data.unitFlg),
			new ListParam<long>("position", list)
		);

		req.OnSuccess += res =>
		{
			// The server's unit is copied into Data, and the flags are reapplied from the holder
			// IDs in the reply.
			Copier.CopyProperty(res.userUnit, Data);
			this.unitList.Find(u => u.userUnitId == res.mainUnitId).SetFlag(UnitFlag.Main);
			this.unitList.Find(u => u.userUnitId == res.appealUnitId).SetFlag(UnitFlag.Appeal);
			this.unitList.Find(u => u.userUnitId == res.defenseUnitId).SetFlag(UnitFlag.Defense);
			// The baseline is reset to the saved holders, so a later decline to save restores this
			// saved state.
			prevFlagUnitDic[UnitFlag.Main] = unitList.First(u => u.IsMain);
			prevFlagUnitDic[UnitFlag.Appeal] = unitList.First(u => u.IsAppeal);
			prevFlagUnitDic[UnitFlag.Defense] = unitList.First(u => u.IsDefense);
			// 保存後セッションを削除する
			SingletonBase<Player>.Instance.DeleteSession(SessionKey.SpecialLessonPartner);

			// During the tutorial, the tutorial is told that a save has happened before onFinish
			// runs.
			if (SingletonBase<TutorialManager>.Instance.InTutorial)
			{
				this.tutorialManager.OnSave();
			}
			
			onFinish();
		};
		StartCoroutine(req.Connect());
	}

	public override void Activate(TabListMenuNode node)
	{
		saveConfirm(() =>
	    {
	        // These steps run only after the save confirmation ends with a save or a decline, so
	        // Cancel keeps the current unit.
	        Data = unitList[node.Index];
	        unitId.text = Data.UnitIdString;
	        unitName.text = Data.unitName;

	        this.cardManager.SetData(Data.GetUserCardList());
	        updateFlagButtons();

	        IsChanged = false;

	        // The baseline holders are recorded from the current flags each time a unit is opened.
	        prevFlagUnitDic[UnitFlag.Main] =
	            unitList.First(u => u.IsMain);
	        prevFlagUnitDic[UnitFlag.Appeal] =
	            unitList.First(u => u.IsAppeal);
	        prevFlagUnitDic[UnitFlag.Defense] =
	            unitList.First(u => u.IsDefense);

	        // The base activation runs last, after the editor has been filled with the new unit.
	        base.Activate(node);
	    });
	}

	/// <summary>
	/// 新ユニットポップアップ生成
	/// </summary>
	private void showAddUnitPopup()
	{
		BasePopUp<SimplePopup>.CreateInstance((popup) =>
		{
			// The price row is keyed by the unit number that would be added; a missing row shows
			// an error popup with only an OK button.
			var price = UnitPriceMaster.GetByPK(unitList.Count + 1);
			if (price == null)
			{
				popup.AddTopInformation(MessageID.UnitEditAddError);
				popup.AddButton(MessageID.ButtonLabelOK);
				return;
			}

			var oldCoin = SingletonBase<Player>.Instance.UserStatus.coin;
			popup.AddTitle();
			popup.AddTopInformation(MessageID.UnitEditAddConfirm, price.Price);
			// The popup shows the coin total before and after the purchase; the balance is not
			// checked here.
			popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Coin, oldCoin, oldCoin - price.Price);
			popup.AddButton(MessageID.ButtonLabelYes, addUnitConnection, MessageID.ButtonLabelNo);
		});
	}

	/// <summary>
	/// 新ユニット追加実行
	/// </summary>
	private void addUnitConnection()
	{
		var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResAddUnit>();
		req.OnSuccess += res =>
		{
			// The user status is copied only when the reply includes it.
			if (res.userStatus != null)
			{
				Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
			}
			// The new unit is appended to the player's list, the local list and the menu, so node
			// indices stay aligned with unitList.
			var list = SingletonBase<Player>.Instance.UserUnitList.ToList();
			list.Add(res.userUnit);
			SingletonBase<Player>.Instance.UpdateUnitList(list.ToArray());
			unitList.Add(res.userUnit);
			this.menu.AddData(new UnitEditMenuNode.UnitData(res.userUnit));
			SimplePopup.OkMessageWindow(MessageID.UnitEditAddResult, null);
		};
		StartCoroutine(req.Connect());
	}

}

/// <summary>
/// ユニット編集画面のパラメータクラス
/// </summary>
public class UnitEditLoadParameter : ISceneLoadParameter
{
	/// <summary>
	/// When false, the help button shows a message instead of opening help.
	/// </summary>
	public bool CanOpenHelp { get; private set; }

	public UnitEditManager.EditType EditType { get; private set; }

	/// <summary>
	/// The defaults give the same parameter that Start uses when none is passed.
	/// </summary>
	public UnitEditLoadParameter(
		bool canOpenHelp = true,
		UnitEditManager.EditType editType = UnitEditManager.EditType.Normal,
		long teamId = 0 )
	{
		CanOpenHelp = canOpenHelp;
		EditType = editType;
		this.jackTeamId = teamId;
	}

	/// <summary>
	/// Passed to the jack team check button when the screen starts.
	/// </summary>
	public long jackTeamId { get; private set; }

}
