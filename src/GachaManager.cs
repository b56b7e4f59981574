/*
 * Drives the gacha scene on top of GachaLikeSceneBase. Start fills the status bar and requests the
 * scene data. On success it stores the rate-up end time, loads the resource counts and builds the
 * menu at the index from the load parameter, or 0 when there is none, then runs onVisible after
 * the queued tasks. Activating a tab switches the status bar between coins and medals, restarts
 * that tab's countdown and shows the rate-up message when it applies.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//ドロップフェスタなどのガチャシーンを管理するボス
//このマネージャが使う、UI周りを含めたガチャのシステム部分は、基底クラスの
//GachaLikeSceneBaseにある
public class GachaManager : GachaLikeSceneBase
{
	public string CautionMessage { get; protected set; }
	[SerializeField]Text statusCoin;
	[SerializeField]Text statusIdol;
	[SerializeField] protected Button mypageButton;
	[SerializeField]Image primaryStatusImage;
	[SerializeField]Sprite statusSpriteMedal;
	[SerializeField]Sprite statusSpriteCoin;
	[SerializeField]Text limitText;
	//ガチャ排出率アップ情報の最終時刻
	protected long chanceEndTime;

	void Start()
	{
		setStatusBar();
		var request = makeSceneRequest<ResGachaMain>();
		request.OnSuccess += res =>
		{
			chanceEndTime = res.chanceEndTime;
			setResource(res.userStatus.friendPoint, res.isSale, res.cautionMessage, res.gachaList);
			var param = SceneManager.Instance.LoadParameter as GachaLoadParameter;
			initialize(res.gachaList, param == null ? 0 : param.Index);
			startTask(() =>
			{
				if (!TutorialManager.Instance.InTutorial)
				{
					// Outside the tutorial, a tab's notification turns on when any of its details
					// costs zero points; gachaList is indexed by the tab's Index.
					menu.ForEach(m => m.UpdateNotify(res.gachaList[m.Index].gachaDetails.Any(detail => detail.usePoint == 0)));
				}
				onVisible();
			});
		};
		StartCoroutine(request.Connect());
	}

	//ステータスバーの表示を作る
	protected virtual void setStatusBar()
	{
		var status = Player.Instance.UserStatus;
		statusCoin.text = status.coin.ToString("#,0");
		statusIdol.text = status.cardNum + "/" + status.maxCardNum;
	}

	//このクラスがガチャの結果を作るために使うリソースの数量データを作ります。
	//引数にAPIから返されたデータを渡します。
	protected void setResource(
		long friendPoint, 
		bool isSale, 
		string cautionMessage, 
		Gacha[] gachaList
	)
	{
		ResourceNum.Add(PaymentType.FriendPoint.ToString(), friendPoint);
		ResourceNum.Add(PaymentType.Coin.ToString(), Player.Instance.UserStatus.coin);
		ResourceNum.Add(PaymentType.PaidCoin.ToString(), Player.Instance.UserStatus.paidCoin);
		// Ticket counts come from the player's items under each detail's PaymentKey, and the key
		// is removed before each Add so that details sharing one ticket key don't add it twice.
		gachaList.SelectMany(g => g.gachaDetails).Where(d => d.ticketItemId != 0).ForEach(d =>
		{
			var num = Player.Instance.GetItemNum(d.ticketItemId);
			ResourceNum.Remove(d.PaymentKey);
			ResourceNum.Add(d.PaymentKey, num);
		});

		setCoinDetail(isSale, () => primaryStatusImage.sprite == statusSpriteCoin);

		// The leading newline lets the caution be appended straight after the confirm message in
		// GachaMenuNode's popup; a response with no caution leaves it unset.
		if (cautionMessage != null) CautionMessage = "\n" + cautionMessage.ToRed();
	}

	//シーン遷移直後に実行されるメソッド。
	//UIやボタンを遷移直後の状態にする。
	//MenuManager.initializeの後で実行されることが保障されます。
	void onVisible()
	{
		coinButton.AddTapSE();
		coinButton.onClick.AddListener(() =>
		{
			SceneManager.Instance.ChangeBackParameter(new GachaLoadParameter(menu.SelectedIndex));
			SceneManager.Instance.LoadScene(Scene.CoinPurchase);
		});

		if (TutorialManager.Instance.InTutorial)
		{
			//コインボタンを非表示にする（チュートリアル中にコインに行けないように）
			coinButton.gameObject.SetActive(false);

			TutorialManager.Instance.PlayADV(() =>
			{
				// The gacha tutorial points at the selected tab's button, and any other tutorial
				// kind reveals the mypage button, whose tap ends the tutorial.
				if (TutorialManager.Instance.Kind == TutorialKind.Gacha)
				{
					//矢印表示
					(menu.SelectedNode as GachaMenuNode).ShowTutorialArrow();
				}
				else
				{
					TutorialPointerManager.Instance.ShowForClickButton(mypageButton.gameObject);
					mypageButton.gameObject.SetActive(true);
					mypageButton.AddTapSE();
					mypageButton.onClick.AddListener(() =>
					{
						TutorialPointerManager.Instance.Hide();
						TutorialManager.Instance.EndTutorial();
					});
				}
			}, true);
		}
	}

	//ボタンが押されたジャンルのステータスバーを表示を制御する
	public override void Activate(TabListMenuNode node)
	{
		base.Activate(node);

		var gachaNode = (GachaMenuNode)node;

		//ステータス表示切替(コインorメダル)
		if (gachaNode.ConvertCoinToMedal)
		{
			primaryStatusImage.sprite = statusSpriteMedal;
			statusCoin.text = ResourceNum[PaymentType.Medal.ToString()].ToString("#,0");
		}
		else if (ResourceNum.ContainsKey(PaymentType.Coin.ToString()))
		{
			primaryStatusImage.sprite = statusSpriteCoin;
			statusCoin.text = ResourceNum[PaymentType.Coin.ToString()].ToString("#,0");
		}

		primaryStatusImage.SetNativeSize();

		//タイマーを止める
		StopAllCoroutines();

		//制限時間
		if (gachaNode.CountdownEndTime > 0)
		{
			// StopAllCoroutines above ends the previous tab's timer, so only one countdown writes
			// limitText. With an end time of 1000 and a current time of 940, 60 seconds are
			// counted down, and at zero the text is fixed and the tab greys itself out through
			// OnTimeOut.
			var second = gachaNode.CountdownEndTime - Utility.GetUnixTime();
			StartCoroutine(GameUtility.UpdateTimer(second,
				l => limitText.text = GameUtility.UnixTimeToFormattedTime(l, "{0:D2}:{1:D2}:{2:D2}"),
				() =>
				{
					limitText.text = "00:00:00";
					gachaNode.OnTimeOut();
				}
			));
			limitText.gameObject.SetActive(true);
			limitText.rectTransform.anchoredPosition = gachaNode.CountdownPosition;
		}
		else
		{
			limitText.gameObject.SetActive(false);
		}

		overwriteMessageBar(gachaNode.Data as Gacha);
	}

	protected void overwriteMessageBar(Gacha gacha)
	{
		// The rate-up text is written only while chanceEndTime is still ahead, the gacha is
		// flagged as affected and a message bar exists; otherwise the bar is left unchanged.
		var restChanceTime = chanceEndTime - Utility.GetUnixTime();
		//ガチャ排出率アップ中
		if (restChanceTime > 0 && gacha.chanceAffectedFlg && messageBar != null)
		{
			messageBar.UpdateText(
				MessageManager.GetRawMessage(MessageID.GachaChance),
				chanceEndTime
			);
		}
	}
}

public class GachaLoadParameter : ISceneLoadParameter
{
	public int Index { get; private set; }
	public GachaLoadParameter(int index)
	{
		Index = index;
	}
}
