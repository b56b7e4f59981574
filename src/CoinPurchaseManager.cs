using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class CoinPurchaseManager : SceneBase
{
	public bool IgnoreInitialize { get { return ignoreInitialize; } }

	protected override Title title { get { return Title.CoinPurchase; } }

	[SerializeField] CoinShopListManager coinShopListManager;
	[SerializeField] bool ignoreInitialize;

	const int PurchasePopUpDefaultPositionY = -640;

	StatusBar staBar;
	Res7thCoinMain data;
	string productId;
	System.Action purchaseSucceededAction;

	void Start()
	{
		if(IgnoreInitialize)
		{
			transform.SetLocalPositionY(PurchasePopUpDefaultPositionY);
			return;
		}

		StatusBar.CreateInstance(initTask, (s) =>
		{
			staBar = s;
			staBar.transform.SetParent(transform, false);
			staBar.AddItem(StatusItem.Type.PossesedCoin, Player.Instance.UserStatus.coin);
		});

		purchaseSucceededAction += () =>
		{
			startConnection(true);
		};

		startConnection();
	}


	public void createMOLButton ()
	{
		WebViewManager.Instance.OpenLocalPayment ();
	}


	void startConnection(bool isReload = false)
	{
		var request = this.makeSceneRequest<Res7thCoinMain>();
		request.OnSuccess += res =>
		{
			data = res;
			var cupList = data.saleCoinList.Select((d) =>
				new CoinShopListData(d)
			).ToList();
			if (isReload)
			{
				coinShopListManager.Reload(cupList, null, true);
			}
			else
			{
				coinShopListManager.MakeList(cupList, () =>
				{
					startTask();
				});
			}
			if (staBar != null)
			{
				staBar.ChangeValue(StatusItem.Type.PossesedCoin, Player.Instance.UserStatus.coin);
			}
		};

		StartCoroutine(request.Connect());
	}


	public void StartPurchase(string pid)
	{
		//　レシートを持っている状態であれば購入処理は行わずに、レシート検証から始める
		if( PurchaseCheckManager.Instance.HasReceipt() )
		{
			PurchaseCheckManager.Instance.CheckTransacation(InputBlocker.Instance.Release, purchaseSucceededAction);
			return;
		}

		lockWindow();
		productId = pid;
		PurchaseManager.Instance.CanMakePayments();
	}



	#region PurchaseEvent

	void purchaseSuccessfulEvent(string receipt, string signature)
	{
		unLockWindow();

		PurchaseCheckManager.Instance.CheckReceipt(receipt, signature, () =>
		{
			PurchaseManager.Instance.ConsumeProduct(productId);

			// 購入完了ポップアップ
			BasePopUp<SimplePopup>.CreateInstance(popup =>
			{
				if (purchaseSucceededAction != null)
				{
					popup.OnClose += purchaseSucceededAction;
				}
				var addCoinData = data.saleCoinList.First(x => x.productId == productId);
				var addCoinNum = addCoinData.saleCoinNum;
				var totalCoinNum = Player.Instance.UserStatus.coin;
				popup.AddTopInformation(addCoinNum + MessageManager.GetMessage(MessageID.PurchaseComplete), 24);
				popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Coin, totalCoinNum - addCoinNum, totalCoinNum);
				popup.AddButton(MessageID.ButtonLabelOK);
			});
		});

		var price = data.saleCoinList.First(x => x.productId == productId).price;
	}

	void purchaseFailed()
	{
		unLockWindow();
		SimplePopup.OkMessageWindow(MessageID.PurchaseFailed);
	}

	void purchaseCancelled()
	{
		unLockWindow();
		SimplePopup.OkMessageWindow(MessageID.PurchaseCancel);
	}

	void purchaseSupported()
	{
		var arr = data.saleCoinList.Select(x => x.productId).ToArray();
		PurchaseManager.Instance.GetProductList(arr);
	}

	void purchaseNotSupported()
	{
		MessageID id;
	#if UNITY_ANDROID
		id = MessageID.PurchaseNotSupportedAndroid;
	#else
		id = MessageID.PurchaseNotSupportedIOS;
	#endif
		SimplePopup.OkMessageWindow(id);
		unLockWindow();
	}

	void hasUnconsumedProduct(string receipt, string signature, string productId, Action reload)
	{
		// サーバー上では消費済みだが、アプリ上では消費されていないものがあるはずだった場合に検知する
		PurchaseCheckManager.Instance.HasUnconsumedProduct(receipt, signature, productId, purchaseSucceededAction);
	}

	void getProductListSucceeded(List<string> productIds)
	{
		PurchaseManager.Instance.StartPurchase(productId, 1);
	}

	void getProductListFailed()
	{
		unLockWindow();
		SimplePopup.OkMessageWindow(MessageID.PurchaseGetProductListFailed);
	}

	#endregion


	void OnEnable()
	{
		var pm = PurchaseManager.Instance;
		pm.PurchaseSupported += purchaseSupported;
		pm.PurchaseNotSupported += purchaseNotSupported;
		pm.GetProductListSucceeded += getProductListSucceeded;
		pm.GetProductListFailed += getProductListFailed;
		pm.PurchaseFailed += purchaseFailed;
		pm.PurchaseCancelled += purchaseCancelled;
		pm.PurchaseSucceeded += purchaseSuccessfulEvent;
		pm.HasUnconsumedProduct += hasUnconsumedProduct;
	}

	void OnDisable()
	{
		var pm = PurchaseManager.Instance;
		pm.PurchaseSupported -= purchaseSupported;
		pm.PurchaseNotSupported -= purchaseNotSupported;
		pm.GetProductListSucceeded -= getProductListSucceeded;
		pm.GetProductListFailed -= getProductListFailed;
		pm.PurchaseFailed -= purchaseFailed;
		pm.PurchaseCancelled -= purchaseCancelled;
		pm.PurchaseSucceeded -= purchaseSuccessfulEvent;
		pm.HasUnconsumedProduct -= hasUnconsumedProduct;
	}

	void lockWindow()
	{
		ConnectingManager.Instance.Activate();
		InputBlocker.Instance.Block();
	}

	void unLockWindow()
	{
		ConnectingManager.Instance.Deactivate();
		InputBlocker.Instance.ForceRelease();
	}

	public void SetCoinPurchasePopupData(Res7thCoinMain res, Action purchaseSucceeded)
	{
		data = res;
		purchaseSucceededAction = purchaseSucceeded;
	}
}
