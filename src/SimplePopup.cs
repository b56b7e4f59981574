/*
 * Builds a popup by stacking prefab parts downward inside main. Each Add method enqueues an
 * addComponent step on the TaskQueue; the step instantiates the part, lets the caller configure
 * it, then offsets it by nextShowY, grows main by its height plus a margin and advances the queue.
 * initialize waits one frame, then enqueues Show and starts the queue, so parts enqueued before
 * then are built ahead of Show. The latest button part is kept in buttons, and input handlers
 * enable or disable its first button.
 */
using Donuts.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SimplePopup : BasePopUp<SimplePopup> {
	/// <summary>
	/// Returns the current text of each registered input field, in the order AddInputField and
	/// AddInheritInputArea registered them.
	/// </summary>
	public string[] InputTexts {
		get { return inputFields.Select(f => f.text).ToArray(); }
	}

	List<InputFieldEvent> inputFields = new List<InputFieldEvent>();

	public long SelectedItemNum { get; set; }

	protected override void initialize() {
		// Tapping CloseArea hides the popup and plays the cancel sound; the six-argument AddButton
		// overload can switch it off.
		var close_button = this.getChild<Button>("CloseArea");
		close_button.onClick.AddListener(Hide);
		close_button.AddCancelSE();
		setCloseButton(false);

		//少し遅延させて黒背景を暗くさせないと見栄えが悪い
		StartCoroutine(GameUtility.WaitFrame(() => {
			// Parts queued before this frame sit ahead of Show, so they are laid out before the
			// popup appears.
			task.Enqueue(Show);
			task.Start();
		}));
	}

	/// <summary>
	/// Y offset for the next part: it starts at -80 and drops by each part's height plus
	/// ComponentMarginY, so a 100-high part moves it to -200.
	/// </summary>
	float nextShowY = -80f;
	private const int ComponentMarginY = 20;

	/// <summary>
	/// The callback must call its second argument once the part is configured; until then the queue
	/// does not advance, and later parts and Show wait.
	/// </summary>
	private void addComponent(string name, Action<GameObject, Action> callback) {
		task.Enqueue(()=> {
			ResourceManager.Instance.InstantiatePrefab("Popup/Parts/" + name, obj => {

				obj.transform.SetParent(main.transform, false);

				// The offset and size are applied only after configuration, so height changes made
				// by the callback count toward the layout.
				callback(obj, () => {
					obj.transform.AddPositionY(nextShowY);
					addPopupSize(obj.GetComponent<RectTransform>().sizeDelta.y + ComponentMarginY);
					// Advancing here lets the next queued step, either another part or Show,
					// begin.
					task.Next();
				});

			});
		});
			
	}


	/// <summary>
	/// Buttons of the latest AddButton or AddOneButton part; null until a button part has been
	/// built.
	/// </summary>
	CanvasButton[] buttons;

	TaskQueue task = new TaskQueue();

	/// <summary>
	/// Main grows by the same height that the insertion point moves down, which keeps later parts
	/// below earlier ones.
	/// </summary>
	private void addPopupSize(float height) {
		nextShowY -= height;
		addGUISize(main, new Vector2(0, height));
	}

	private void addGUISize(GameObject target, Vector2 size) {
		target.GetComponent<RectTransform>().sizeDelta += size;
	}

	/// <summary>
	/// Runs at once rather than through the queue: it switches to the titled frame and reserves 40
	/// units, which shifts every part not yet positioned.
	/// </summary>
	public void AddTitle(Sprite sprite = null) {
		main.transform.Find("FrameWithTitle").gameObject.SetActive(true);
		main.transform.Find("Frame").gameObject.SetActive(false);
		addPopupSize(40);

		Image title = this.getChild<Image>("Title");
		title.gameObject.SetActive(true);
		//仮画像があり引数に画像がない場合はそのままにしておく
		if (sprite != null) {
			title.sprite = sprite;
			title.SetNativeSize();
		}
	}

	/// <summary>
	/// Resolves the message with its format parameters, then uses the defaults of the string
	/// overload.
	/// </summary>
	public void AddTopInformation(MessageID messageId, params object[] param) {
		AddTopInformation(MessageManager.GetMessage(messageId, param));
	}

	public void AddTopInformation(string message, int fontsize = 24, HelpHintID helpId = HelpHintID.None, bool supportRichText = true) {
		addComponent("TopInfoPanel", (obj, onFinish) => {

			// The hint button is activated and wired only when a help id is given.
			if(helpId != HelpHintID.None) {
				var helpButtonObj = obj.transform.Find("HintButton");
				helpButtonObj.gameObject.SetActive(true);
				Button helpButton = helpButtonObj.GetComponent<Button>();
				helpButton.onClick.AddListener(()=> {
					WebViewManager.Instance.OpenHelp(helpId);
				});
			}

			Text text = obj.transform.Find("Text").GetComponent<Text>();
			text.text = message;
			text.supportRichText = supportRichText;
			text.fontSize = fontsize;
			// Each newline adds one font size of height; for example, two newlines at size 24 add
			// 48 before the part is measured.
			addGUISize(obj, new Vector2(0, message.Count(c => c == '\n') * text.fontSize));
			onFinish();
		});
	}

	/// <summary>
	/// 入力フィールド
	/// </summary>
	public void AddInputField(string text, bool isInteractable = true, int maxLength = 30
		, bool isMultiLine = true) {
		// The counter shows length over maxLength; it is filled before Initialize, so an initial
		// text of five characters shows 5/30.
		addComponent("InputArea", (obj, onFinish) => {
			Text counter = obj.transform.Find("Counter/Text").GetComponent<Text>();

			InputFieldEvent inputField = obj.GetComponentInChildren<InputFieldEvent>();
			inputField.characterLimit = maxLength;
			inputField.interactable = isInteractable;

			updateInputText(counter, text, maxLength);
			inputField.Initialize(text);

			inputField.onEndEdit.AddListener((finishVal) => {
				updateInputText(counter, finishVal, maxLength);
			});

			// Both the end of an edit and each change refresh the counter and the first button's
			// enabled state.
			inputField.onValueChange.AddListener((changeVal) => {
				updateInputText(counter, changeVal, maxLength);
			});

			// Registering the field makes its text part of InputTexts.
			inputFields.Add(inputField);

			// Single-line mode centers the text, widens the field by 220 and shortens the part by
			// 55 before it is measured.
			if (!isMultiLine) {
				inputField.lineType = InputField.LineType.SingleLine;
				inputField.textComponent.alignment = TextAnchor.MiddleCenter;
				addGUISize(inputField.gameObject, new Vector2(220f, 0f));
				addGUISize(obj, new Vector2(0, -55f));
			}

			onFinish();
		});
	}

	/// <summary>
	/// Enables the first button only when the text has a non-whitespace character; while no button
	/// part exists, only the counter changes.
	/// </summary>
	private void updateInputText(Text counter, string val, int maxLength) {
		counter.text = val.Length + "/" + maxLength;
		if (buttons != null) {
			buttons[0].IsEnabled = !val.IsNullOrWhiteSpace();
		}
	}

	public void AddBottomInformation(MessageID messageId, TextAnchor alignment = TextAnchor.MiddleLeft) {
		AddBottomInformation(MessageManager.GetMessage(messageId), alignment);
	}

	public void AddBottomInformation(string message, TextAnchor alignment = TextAnchor.MiddleLeft, float linespacing = 0.8f) {
		addComponent("BottomInfoPanel", (obj, onFinish) => {
			Text text = obj.transform.Find("Text").GetComponent<Text>();
			text.text = message;
			text.alignment = alignment;
			text.lineSpacing = linespacing;
			// As in AddTopInformation, each newline adds one font size of height.
			addGUISize(obj, new Vector2(0, message.Count(c => c == '\n') * text.fontSize));
			onFinish();
		});
	}

	/// <summary>
	/// The prefab supplies one CanvasButton; each further config clones it, so buttons[i] follows
	/// configs[i].
	/// </summary>
	public void AddButton(params ButtonConfig[] configs) {
		addComponent("Button", (obj, onFinish) => {

			buttons = new CanvasButton[configs.Length];             //コンポーネント取得
			buttons[0] = obj.GetComponentInChildren<CanvasButton>();

			for (int i = 0; i < configs.Length; i++) {              //参照されていない場合は複製
				if (i > 0) {
					// Each clone is moved under the first button's parent so it sits in the same
					// layout.
					buttons[i] = UnityEngine.Object.Instantiate(buttons[0]);
					buttons[i].transform.SetParent(buttons[0].transform.parent);
				}

				buttons[i].SetType(configs[i].MessageID);      //ボタン設定
				// The config callback is subscribed before the hide handler, so it is invoked
				// first on a tap.
				buttons[i].ButtonTapped += configs[i].Callback;
				if (configs[i].HideImmediately) {
					buttons[i].ButtonTapped += HideImmediately;
				} else {
					buttons[i].ButtonTapped += Hide;
				}
				buttons[i].IsEnabled = !configs[i].Disable;
			}
			onFinish();
		});
	}

	/// <summary>
	/// Second button is added only when buttonType2 is not None; isHideImmediately applies to both
	/// buttons. resume: closing the popup resumes play paused under it (time scale and sound), for
	/// popups shown over a paused live.
	/// </summary>
	public void AddButton(MessageID buttonType1, Action callback1 = null, MessageID buttonType2 = MessageID.None, Action callback2 = null
		, bool disableButton1 = false, bool disableButton2 = false, bool isHideImmediately = false, bool resume = false) {
		if (resume) {
			OnClose += () => {
				Time.timeScale = 1f;
				SoundManager.Instance.Unpause();
			};
		}
		var btn1Config = new ButtonConfig(buttonType1, callback1, disableButton1, isHideImmediately);
		// With only one config, buttons holds a single entry.
		if (buttonType2 != MessageID.None) {
			AddButton(btn1Config, new ButtonConfig(buttonType2, callback2, disableButton2, isHideImmediately));
		} else {
			AddButton(btn1Config);
		}
	}

	/// <summary>
	/// Two buttons; isActiveCancel decides whether a tap outside the popup (CloseArea) closes it, and
	/// isInteractableRight whether the second button can be pressed.
	/// </summary>
	public void AddButton(MessageID buttonType1, Action callback1, MessageID buttonType2, Action callback2
		, bool isActiveCancel, bool isInteractableRight) {
		// Here button 1 is always enabled, and both buttons use Hide, not HideImmediately.
		this.getChild<Button>("CloseArea").interactable = isActiveCancel;
		AddButton(buttonType1, callback1, buttonType2, callback2, disableButton2: !isInteractableRight);
	}

	/// <summary>
	/// Immutable settings for one button, read by AddButton(params ButtonConfig[]).
	/// </summary>
	public class ButtonConfig {
		public ButtonConfig(MessageID messageId, Action callback = null, bool disable = false, bool hideImmediately = false) {
			MessageID = messageId;
			Callback = callback;
			Disable = disable;
			HideImmediately = hideImmediately;
		}

		public MessageID MessageID { get; private set; }
		public Action Callback { get; private set; }
		public bool Disable { get; private set; }
		public bool HideImmediately { get; private set; }
	}

	/// <summary>
	/// 引き継ぎコード入力エリア
	/// </summary>
	public void AddInheritInputArea() {
		// Every field in the part is registered; any edit enables the first button only when all
		// registered fields, including ones from earlier AddInputField calls, are non-empty.
		addComponent("Inherit", (obj, onFinish) => {
			foreach (var inputField in obj.GetComponentsInChildren<InputFieldEvent>()) {
				inputField.Initialize(string.Empty);
				inputFields.Add(inputField);
				inputField.onValueChange.AddListener(val => {
					buttons[0].IsEnabled = InputTexts.All(s => s.Length > 0); //IDとパスワードが空文字以上
				});
			}
			onFinish();
		});
	}

	#region 各ポップアップコンポーネントの詳細実装

	/// <summary>
	/// カードのスキル表示モジュール
	/// その他画面ではなく、ポップアップ内に遷移しているが、内容がポップアップ内に入りきるようになっているため、ポップアップの部品として定義
	/// </summary>
	public void AddSkillDetail(NetworkModel.UserCard card) {
		addComponent("SkillDetail", (obj, onFinish) => {
			obj.GetComponent<PopupPartSkillDetail>().SetData(card);
			onFinish();
		});
	}

	/// <summary>
	/// アイテム消費ポップアップの実装
	/// </summary>
	public void AddItemUseConfirmArea(ItemMaster data, long itemNum, long gaugeParam, bool isUsed = false) {
		addComponent("ItemUseConfirmPopup", (obj, onFinish) => {
			// onFinish is handed to the part, which must call it for the queue to advance.
			obj.GetComponent<PopupItemUseConfirm>().SetData(data, itemNum, gaugeParam, isUsed, onFinish);
		});
	}

	/// <summary>
	/// イベントアイテム消費ポップアップの実装
	/// </summary>
	public void AddEventItemUseConfirmArea(ItemMaster data, long itemNum, long curEventCP, long gaugeParam, long maxEventCP) {
		// Shares the ItemUseConfirmPopup prefab with AddItemUseConfirmArea but fills it through
		// SetEventData.
		addComponent("ItemUseConfirmPopup", (obj, onFinish) => {
			obj.GetComponent<PopupItemUseConfirm>().SetEventData(data, itemNum, curEventCP, gaugeParam, maxEventCP, onFinish);
		});
	}

	/// <summary>
	/// 単アイドル売却確認ポップアップの実装
	/// </summary>
	public void AddSingleSellConfirmArea(int sellPriceGold, int playerGold) {
		addComponent("SingleSellConfirm", (obj, onFinish) => {
			obj.GetComponent<PopupSingleSellConfirm>().SetData(sellPriceGold, playerGold);
			onFinish();
		});
	}

	/// <summary>
	/// 所持アイドル枠オーバーポップアップの実装
	/// </summary>
	public void AddBelongingIdolOverArea(string label, long selectNum, long cardNum, long maxCardNum) {
		addComponent("BelongingIdolOver", (obj, onFinish) => {
			obj.GetComponent<PopupBelongingIdolOver>().SetData(label, selectNum, cardNum, maxCardNum);
			onFinish();
		});
	}

	/// <summary>
	/// ショップ購入確認ポップアップの実装
	/// </summary>
	public void AddShopPurchaseConfirmArea(ShopListData item, long coin) {
		addComponent("ShopPurchaseConfirm", (obj, onFinish) => {
			// The purchase part also receives onFinish and controls when the next queued step is
			// built.
			obj.GetComponent<PopupShopPurchaseConfirm>().SetData(item, coin, onFinish);
		});
	}

	/// <summary>
	/// 消費前・消費後表示ポップアップの実装
	/// </summary>
	public void AddBeforeAfterArea(PopupPartBeforeAfter.Type type, long beforeNum, long afterNum, string itemName = "", Sprite iconSprite = null) {
		addComponent("BeforeAfterPanel", (obj, onFinish) => {
			obj.GetComponent<PopupPartBeforeAfter>().SetData(type, beforeNum, afterNum, itemName, iconSprite);
			onFinish();
		});
	}

	/// <summary>
	/// 閉じる押し、かつOKボタンあり。ポップアップ
	/// </summary>
	public static void OkMessageWindow(MessageID messageId, Action action = null) {
		OkMessageWindow(MessageManager.GetMessage(messageId), action);
	}

	/// <summary>
	/// Creates a light-background popup with the message and an OK button; action is attached to
	/// OnClose, not to the button tap.
	/// </summary>
	public static void OkMessageWindow(string message, Action action = null) {
		BasePopUp<SimplePopup>.CreateInstance((popup) => {
			popup.AddTopInformation(message);
			popup.AddButton(MessageID.ButtonLabelOK);
			popup.OnClose += action;

		}, PopUpAlphaType.Light);
	}

	/// <summary>
	/// はい・いいえを選択して、次の処理を待つポップアップ
	/// </summary>
	public static void CreateYesOrNoPopup(MessageID messageId, Action action) {
		// action is wired only to Yes; No just hides the popup.
		BasePopUp<SimplePopup>.CreateInstance((popup) => {
			popup.AddTopInformation(messageId);
			popup.AddButton(MessageID.ButtonLabelYes, action, MessageID.ButtonLabelNo);
		}, PopUpAlphaType.Light);
	}


	/// <summary>
	/// レッスン報酬受取・売却画面情報表示エリア
	/// </summary>
	public void AddLessonOrSellArea(string selectNum = "", int achieveGold = 0, int achievePoint = 0) {
		addComponent("LessonOrSellArea", (obj, onFinish) => {
			obj.GetComponent<PopupPartLessonOrSell>().SetData(selectNum, achieveGold, achievePoint);
			onFinish();
		});
	}

	/// <summary>
	///  他アイテム消費ポップアップの実装
	/// </summary>
	/// <param name="cardPotentialPanel"> 素材カードポテンシャル表示リスト </param>
	/// <param name="card"> 素材カードデータ </param>
	/// <param name="potentialData"> 素材カードのポテンシャルデータ </param>
	public void AddItemProduceSkillDetailArea(ItemProduceCardPotentialPanel cardPotentialPanel, NetworkModel.UserCard card, NetworkModel.Potential potentialData) {
		addComponent("ItemProduceSkillDetail", (obj, onFinish) => {
			obj.GetComponent<PopupItemProduceSkillDetail>().SetData(cardPotentialPanel, card, potentialData, onFinish);
		});
	}

	/// <summary>
	///  他アイテム使用個数選択ポップアップの実装
	/// </summary>
	/// <param name="card"> 素材カードデータ </param>
	/// <param name="potentialData"> 素材カードのポテンシャルデータ </param>
	/// <param name="itemMaster"> アイテムマスタデータ </param>
	/// <param name="useNum"> アイテム使用個数 </param>
	/// <param name="isSelectPopup"> ポップアップ表示時はtrue </param>
	public void AddItemProduceUseItemArea(NetworkModel.UserCard card, NetworkModel.Potential potentialData, ItemMaster itemMaster, int useNum = 1, bool isSelectPopup = true) {
		addComponent("ItemProduceUseItem", (obj, onFinish) => {
			// Like the other parts given onFinish, this one also receives the popup itself and
			// decides when the queue moves on.
			obj.GetComponent<PopupItemProduceUseItem>().SetData(this, card, potentialData, itemMaster, useNum, isSelectPopup, onFinish);
		});
	}

	/// <summary>
	/// コレクションアイテムの詳細情報表示エリア
	/// </summary>
	/// <param name="userCollectionItem"> コレクションアイテムの情報 </param>
	public void AddCollectItemInfoArea(NetworkModel.UserCollectionItem userCollectionItem) {
		addComponent("CollectItemInformation", (obj, onFinish) => {
			obj.GetComponent<PopupCollectItemInfomation>().SetData(userCollectionItem, onFinish);
		});
	}

	/// <summary>
	/// コレクションガードの使用エリア
	/// </summary>
	/// <param name="maxSettableNum"> 設定可能な最大値 </param>
	public void AddCollectGuardUseArea(int maxSettableNum) {
		addComponent("CollectGuardUse", (obj, onFinish) => {
			obj.GetComponent<PopupCollectGuardUse>().SetData(this, maxSettableNum, onFinish);
		});
	}

	/// <summary>
	/// プライズ交換所交換数選択エリア
	/// </summary>
	/// <param name="data"> 選択したプライズ交換所商品データ </param>
	/// <param name="iconSprite"> スプライト </param>
	/// <param name="userPoint"> ユーザーのポイント所持数 </param>
	/// <param name="selectedNum"> ユーザーが選択しているアイテム数 </param>
	public void AddPrizeTradeSelectArea(PrizeShopListData data, Sprite iconSprite, long userPoint, long selectedNum) {
		addComponent("PrizeTradeSelect", (obj, onFinish) => {
			obj.GetComponent<PopupPrizeTradeSelect>().SetData(this, data, iconSprite, userPoint, selectedNum, onFinish);
		});
	}

	/// <summary>
	/// プライズ交換所交換数確認エリア
	/// </summary>
	/// <param name="data"> 選択したプライズ交換所商品データ </param>
	/// <param name="iconSprite"> スプライト </param>
	/// <param name="userPoint"> ユーザーのポイント所持数 </param>
	/// <param name="selectedNum"> ユーザーが選択しているアイテム数 </param>
	public void AddPrizeTradeConfirmArea(PrizeShopListData data, Sprite iconSprite, long userPoint, long selectedNum) {
		addComponent("PrizeTradeConfirm", (obj, onFinish) => {
			obj.GetComponent<PopupPrizeTradeConfirm>().SetData(data, iconSprite, userPoint, selectedNum, onFinish);
		});
	}

	/// <summary>
	/// ボタンが1つの場合
	/// </summary>
	/// <param name="buttonLabel"> ボタンのラベル </param>
	/// <param name="callback"> ボタンのアクション </param>
	public void AddOneButton(string buttonLabel, Action callback = null) {
		// Unlike AddButton, keeps the prefab's buttons, relabels only the first, centers it
		// horizontally and attaches no hide handler.
		addComponent("Button", (obj, onFinish) => {
			// buttons is replaced by this part's buttons, so input handlers now act on its first
			// button.
			buttons = obj.GetComponentsInChildren<CanvasButton>();
			buttons[0].SetLabel(buttonLabel);
			buttons[0].ButtonTapped += callback;
			buttons[0].transform.SetLocalPositionX(0);
			onFinish();
		});
	}

	#endregion
}
