/*
 * Builds one gacha tab's buttons from its Gacha data and runs the purchase flow. createButtons
 * settles the tab's payment type and key, which then choose its status sprite and whether the
 * scene shows medals. It also makes one button per detail, plus an optional condition button, and
 * records any countdown. A tap goes through showConfirmPopup, which stops early on an unmet
 * condition, and then startGacha. startGacha sends the request, copies the returned status and
 * items into Player, drops the spent resource entries, preloads the cards and loads the result
 * scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts;
using Donuts.Network;
using UnityEngine.SceneManagement;
using EventDailyTask;
using Donuts.Tutorial;

public class GachaMenuNode : GachaLikeMenuNodeBase
{
	/// <summary>
	/// Error code whose OK button reloads the gacha scene.
	/// </summary>
	private const int TimeOverExceptionCode = 2001;
	/// <summary>
	/// A ticket detail with this item id sets the tab's PaymentKey, even when an earlier detail of
	/// the same type already did.
	/// </summary>
	private const int LiveJackTicketId = 58;

	public bool ConvertCoinToMedal { get; private set; }
	/// <summary>ガチャ終了のカウントダウンを表示する終了時刻</summary>
	public long CountdownEndTime { get; private set; }
	/// <summary>カウントダウン表示位置</summary>
	public Vector2 CountdownPosition { get; private set; }

	[SerializeField]Text menuAttention;
	[SerializeField]Sprite statusSpriteTutorial;
	[SerializeField]Sprite statusSpriteFriendPoint;
	[SerializeField]Sprite statusSpriteEventTicket;
	[SerializeField]Sprite statusSpritePlatinumMedal;
	[SerializeField]Sprite statusSpriteLiveJack;
	[SerializeField]Sprite eventPointIconSprite;
	[SerializeField]GameObject coinDetail;
	[SerializeField]ConditionalGachaButtonBase[] conditionalButtons;

	ConditionalGachaButtonBase conditionalGachaButton;

	//ボタンの作成時に呼び出されるメソッド
	protected override void createButtons(TaskQueue task, TabListMenuData baseData)
	{
		var data = (Gacha)baseData;

		if (TutorialManager.Instance.InTutorial && data.category != 1)
		{
			//チュートリアル中はカテゴリ1以外のガチャを押せないようにする
			menuButton.transition = Selectable.Transition.None;
			menuButton.image.color = Color.gray;
			menuButton.onClick.RemoveAllListeners();
		}

		menuAttention.text = data.GetAttention();

		//支払い種別の初期値はチケット
		Type = PaymentType.Ticket;
		PaymentKey = GachaDetail.DefaultTicketKey;

		//コイン残数
		if (data.gachaDetails.Any(d => (PaymentType)d.paymentType == PaymentType.PaidCoin))
		{
			showCoinDetail();
		}

		//選択肢ごとに分岐
		foreach (var detail in data.gachaDetails)
		{
			var gachaDetail = detail;
			var paymentType = (PaymentType)detail.paymentType;
			// Type changes only when a detail uses a different non-coin payment. For example,
			// details paid by FriendPoint and then Ticket leave Type as Ticket, with that detail's
			// key.
			switch (paymentType)
			{
				case PaymentType.Coin:
				case PaymentType.PaidCoin:
					//コイン払いでは支払い種別を変えない
					break;

				default:
					if (paymentType != Type)
					{
						//異なるリソースならその種別に切り替える
						Type = paymentType;
						PaymentKey = gachaDetail.PaymentKey;
					}
					break;
			}

			//ライブジャックチケットならそのキーを使う
			if (paymentType == PaymentType.Ticket && gachaDetail.ticketItemId == LiveJackTicketId)
			{
				PaymentKey = gachaDetail.PaymentKey;
			}

			// CurrentNum is looked up by the detail's key and later shown as the amount before
			// payment in the confirm popup.
			gachaDetail.CurrentNum = resourceNum[gachaDetail.PaymentKey];

			var isDisable = paymentType == PaymentType.PaidCoin &&
							(gachaDetail.continueNum == 0 || !gachaDetail.available);

			// Disabled paid-coin buttons use the deco path with _invalid inserted before the first
			// dot, so btn.png becomes btn_invalid.png.
			var decoName = isDisable ? gachaDetail.decoPath.Insert(gachaDetail.decoPath.IndexOf('.'), "_invalid") : gachaDetail.decoPath;

			// The shown cost is usePoint times continueNum, so 300 per pull with 10 pulls shows
			// 3000.
			var tmpButton = createButton(gachaDetail.buttonText, decoName, gachaDetail.PaymentKey, paymentType,
				gachaDetail.usePoint * gachaDetail.continueNum, () => showConfirmPopup(gachaDetail));

			if (paymentType == PaymentType.PaidCoin)
			{
				//回数が0のガチャは押せない
				tmpButton.interactable = gachaDetail.continueNum != 0;

				//利用できないガチャも押せない
				tmpButton.interactable = tmpButton.interactable && gachaDetail.available;
			}

			//無効なボタンがあるならバナータップ時の処理をなくす
			if (isDisable) BannerTapped = null;
		}

		//ここでガチャ条件ボタンを作る
		var condition = data.conditionalGachaInfo;
		if (condition != null)
		{
			// conditionType is used directly as an index into the serialized conditionalButtons
			// array.
			var button = conditionalButtons[condition.conditionType];
			conditionalGachaButton = Instantiate(button);
			conditionalGachaButton.transform.SetParent(buttonGroup.transform);
			conditionalGachaButton.transform.SetAsFirstSibling();//先頭にして表示します
			conditionalGachaButton.Initialize(task, condition);
			if (!data.gachaDetails.Any())
			{
				//選択肢がないならバナータップで条件未達成時の処理を行う
				BannerTapped = conditionalGachaButton.OnConditionUnachieved;
			}
		}

		// In the tutorial only the sprite is set. Otherwise Medal and PlatinumMedal both become
		// PlatinumMedal with its key and set ConvertCoinToMedal, which GachaManager.Activate reads
		// to show medals.
		if (TutorialManager.Instance.InTutorial)
		{
			StatusSprite = statusSpriteTutorial;
		}
		else if (Type == PaymentType.FriendPoint)
		{
			StatusSprite = statusSpriteFriendPoint;
		}
		else if (Type == PaymentType.EventTicket)
		{
			StatusSprite = statusSpriteEventTicket;
		}
		else if (Type == PaymentType.Medal || Type == PaymentType.PlatinumMedal)
		{
			Type = PaymentType.PlatinumMedal;
			PaymentKey = PaymentType.PlatinumMedal.ToString();
			StatusSprite = statusSpritePlatinumMedal;
			ConvertCoinToMedal = true;
		}
		else if (PaymentKey == GachaDetail.LiveJackPaymentKey)
		{
			StatusSprite = statusSpriteLiveJack;
		}

		//ガチャの終了時間があるなら表示
		if (data.endTimeType == 2)
		{
			// Only end-time type 2 sets a countdown; otherwise CountdownEndTime stays 0 and
			// Activate hides the timer.
			CountdownEndTime = data.endTime;
			CountdownPosition = new Vector2(data.countdownPositionX, data.countdownPositionY);
		}
	}

	//ガチャの終了時間がきた時に実行されるメソッド
	public void OnTimeOut()
	{
		// GachaManager's timer calls this at zero, and the tab turns grey and loses its click
		// listeners.
		menuButton.image.color = Color.gray;
		menuButton.onClick.RemoveAllListeners();
	}

	public override void SetActive(bool isActive)
	{
		menuAttention.gameObject.SetActive(!isActive);
		base.SetActive(isActive);
	}

	private readonly Vector2 TutorialArrowPositionButton = new Vector2(130f, -85f);
	private readonly Vector2 TutorialArrowPositionPopup = new Vector2(-150f, -150f);

	void showConfirmPopup(GachaDetail data)
	{
		var type = (PaymentType)data.paymentType;
		// A zero total skips the cost line and the before-and-after area.
		var point = data.usePoint * data.continueNum;

		//条件ボタンが存在する場合、押せなかったらタップ直後抜ける
		if (conditionalGachaButton != null && !conditionalGachaButton.IsConditionAchieved)
		{
			conditionalGachaButton.OnConditionUnachieved();
			return;
		}

		BasePopUp<SimplePopup>.CreateInstance(popup =>
		{
			popup.AddTitle();//タイトルなし
			var message = MessageManager.GetMessage(MessageID.GachaConfirm, data.gachaName);
			var cautionMsg = ((GachaManager)manager).CautionMessage;
			//０コインで回すことができるガチャがあるので分岐
			if (point == 0)
			{
				popup.AddTopInformation(message + cautionMsg);
			}
			else
			{
				//[GachaPaymentTypeが0から順に定義されている]という仕様依存のハックです
				var confirmMessage = (MessageID)((int)MessageID.GachaCostCoin + (int)type - (int)PaymentType.Coin);
				var ticketName = data.ticketItemId > 0 ? ItemMaster.GetByPK(data.ticketItemId).ItemName : string.Empty;
				message += MessageManager.GetMessage(confirmMessage, point, ticketName);

				if (conditionalGachaButton != null)
				{
					//条件付きガチャではここでメッセージを上書きします
					message = conditionalGachaButton.GetMessage(message);
				}

				// The before-and-after area shows CurrentNum and CurrentNum minus the cost, so
				// 5000 with a cost of 3000 shows 5000 and 2000; its type is parsed from the
				// payment type's name.
				popup.AddTopInformation(message + cautionMsg);

				//支払い前後の数量を表示
				popup.AddBeforeAfterArea(
					type.ToString().ToEnum<PopupPartBeforeAfter.Type>(),
					data.CurrentNum,
					data.CurrentNum - point,
					ticketName,
					type == PaymentType.EventPoint ? eventPointIconSprite : null//イベントポイントは専用アイコン
				);
			}

			var warningText = string.Empty;

			// In the tutorial the pointer moves into the popup and goes back to the tab button
			// when the popup closes. Outside it, the auto-sell setting is listed before the
			// general warning.
			if (TutorialManager.Instance.InTutorial)
			{
				TutorialPointerManager.Instance.Show(TutorialArrowPositionPopup);
				popup.OnClose += ShowTutorialArrow;
			}
			else
			{
				warningText += getAutoSellSettingMessage();
			}

			warningText += MessageManager.GetMessage(MessageID.GachaWarning);

			popup.AddBottomInformation(warningText, TextAnchor.MiddleLeft, 0.7f);

			popup.AddButton(MessageID.ButtonLabelYes, () => startGacha(data), MessageID.ButtonLabelNo, null);
		});
	}

	//確認ポップアップからのガチャ実行
	void startGacha(GachaDetail data)
	{
		// Ticker is turned back on only in the error handler; on success the scene changes
		// instead.
		Ticker.IsEnabled = false;

		var param = new DefaultParam(
			new StringParam<long>("gachaId", data.gachaId),
			new StringParam<long>("continueNum", data.continueNum),
			new StringParam<long>("paymentType", data.paymentType),
			new StringParam<long>("sellRarity", (long)Player.Instance.Option.Game.AutoSellGacha),
			new StringParam<long>("removeTarget", (long)Player.Instance.Option.Game.AutoSellRemoveTarget)
		);

		if (conditionalGachaButton != null && conditionalGachaButton.GetParam() != null)
		{
			//条件付きガチャで追加するパラメータがあるならここで追加する
			param.AddParam(conditionalGachaButton.GetParam());
		}

		var request = ApiClient.Instance.MakeRequest<ResGachaResult>(param);

		request.OnSuccess += res =>
		{
			// The seventh point is read before the status copy overwrites it, so the result scene
			// gets the old value.
			var oldSeventhPoint = (int)Player.Instance.UserStatus.seventhPoint;
			Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			if (res.userCardList != null)
				Player.Instance.AddCards(res.userCardList);
			if (res.userCardPotential != null)
				Player.Instance.AddCardPotentials(res.userCardPotential);
			if (res.userItemList != null)
				Player.Instance.AddItems(res.userItemList);
			if (res.userOrnamentList != null)
				Player.Instance.AddOrnament(res.userOrnamentList);

			InputBlocker.Instance.Block();

			// Spent entries are removed before resourceNum is handed to the result scene.
			resourceNum.Remove(PaymentType.FriendPoint.ToString());
			resourceNum.Remove(PaymentType.Coin.ToString());
			resourceNum.Remove(PaymentType.PaidCoin.ToString());
			resourceNum.Remove(data.PaymentKey);

			if (conditionalGachaButton != null)
			{
				conditionalGachaButton.OnExecuteGacha(res);
			}

			var task = new TaskQueue();
			res.getCardList.ForEach(c => c.PreLoad(task));
			if (res.getResetTarget != null)
			{
				res.getResetTarget.PreLoad(task);
			}
			task.Enqueue(() =>
			{
				InputBlocker.Instance.Release();
				TutorialPointerManager.Instance.Hide();
				// When the result scene is already active, the index comes from its load parameter
				// and the last load flag is set.
				var goResult = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scene.GachaResult.ToString();
				if (goResult) Index = (SceneManager.Instance.LoadParameter as GachaResultLoadParameter).Index;
				SceneManager.Instance.LoadScene(data.GetDestinationScene(),
					new GachaResultLoadParameter(Index, res, data.gachaName, resourceNum, oldSeventhPoint, data.ExecType),
					false,
					goResult
				);
			});
			task.Start();
		};

		// The default error handler is replaced, so only this popup runs.
		request.OnError -= request.DefaultError;
		request.OnError += e =>
		{
			Ticker.IsEnabled = true;

			Action onOk = null;

			switch (e.errorCode)
			{
				case TimeOverExceptionCode:
					onOk += () => SceneManager.Instance.LoadScene(Scene.Gacha, null, false, true);
					break;
			}
			SimplePopup.OkMessageWindow(e.errorMessage, onOk);
		};

		StartCoroutine(request.Connect());
	}

	public void ShowTutorialArrow()
	{
		TutorialPointerManager.Instance.Show(TutorialArrowPositionButton);
	}

	void showCoinDetail()
	{
		var icon = Instantiate(coinDetail);
		icon.SetActive(true);
		icon.transform.SetParent(buttonGroup.transform);

		var status = Player.Instance.UserStatus;
		var coinText = ((Transform)icon.transform.FindChild("CoinText")).GetComponent<Text>();
		// Paid coins and free coins go on two lines with thousands separators, such as 12,345 and
		// 600.
		coinText.text = string.Format("{0:#,0}\n{1:#,0}", status.paidCoin, status.coinDetail.freeCoin);
	}

	string getAutoSellSettingMessage()
	{
		var text = MessageManager.GetMessage(MessageID.AutoSell);

		var option = Player.Instance.Option.Game;

		// Off adds only the off label. Otherwise a removal target of 0 adds the except-lesson-card
		// text and any other value adds the all text, then Bronze adds the bronze text and any
		// other rarity adds the silver-or-under text.
		var rarity = (Option.AutoSellRarity)option.AutoSellGacha;
		if (rarity == Option.AutoSellRarity.Off)
		{
			text += MessageManager.GetMessage(MessageID.ButtonLabelOff);
		}
		else
		{
			var removeTarget = option.AutoSellRemoveTarget == 0 ? MessageID.ExceptLessonCard : MessageID.AutoSellAll;
			text += MessageManager.GetMessage(removeTarget);

			var rareThan = rarity == Option.AutoSellRarity.Bronze ? MessageID.Bronze : MessageID.SilverOrUnder;
			text += MessageManager.GetMessage(rareThan);
		}

		text += "\n";
		text += "\n";
		return text;
	}
}
