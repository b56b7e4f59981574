using System;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

/// <summary>
/// Has the server accept a store receipt (and add the coins) before the product is consumed. The receipt is
/// saved until the server accepts it, so a purchase broken off on the way is checked again later.
/// </summary>
public class PurchaseCheckManager : SingletonMonoBehaviour<PurchaseCheckManager>
{
	const string ReceiptKey = "purchaseReceipt";
	const string SignatureKey = "purchaseSignature";
	const string ProductIdKey = "purchaseProductId";

	public bool HasReceipt()
	{
		return SaveManager.HasKey(ReceiptKey);
	}

	/// <summary>
	/// Checks the saved receipt, if there is one: onSucceeded follows its acceptance, onFinish comes last on
	/// every outcome (at once when nothing is saved).
	/// </summary>
	public void CheckTransacation(Action onFinish, Action onSucceeded)
	{
		if (!HasReceipt())
		{
			if (onFinish != null) onFinish();
			return;
		}
		string productId = SaveManager.GetString(ProductIdKey);
		verify(SaveManager.GetString(ReceiptKey), SaveManager.GetString(SignatureKey), productId, () =>
		{
			PurchaseManager.Instance.ConsumeProduct(productId);
			if (onSucceeded != null) onSucceeded();
		}, onFinish);
	}

	public void CheckReceipt(string receipt, string signature, Action onAccepted)
	{
		verify(receipt, signature, PurchaseManager.Instance.PurchasingProductId, onAccepted, null);
	}

	/// <summary>
	/// A product the store still holds unconsumed: once the server has accepted its receipt, it is consumed.
	/// </summary>
	public void HasUnconsumedProduct(string receipt, string signature, string productId, Action onConsumed)
	{
		verify(receipt, signature, productId, () =>
		{
			PurchaseManager.Instance.ConsumeProduct(productId);
			if (onConsumed != null) onConsumed();
		}, null);
	}

	void verify(string receipt, string signature, string productId, Action onAccepted, Action onFinish)
	{
		SaveManager.SetString(ReceiptKey, receipt);
		SaveManager.SetString(SignatureKey, signature);
		SaveManager.SetString(ProductIdKey, productId);
		SaveManager.Save();

		var req = SingletonBase<ApiClient>.Instance.MakeRequest<ResVerifyReceiptResult>(
			new StringParam<string>("receipt", receipt),
			new StringParam<string>("signature", signature));
		req.OnSuccess += res =>
		{
			if (res != null && res.userStatus != null && Player.Instance.UserStatus != null)
			{
				Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			}
			SaveManager.DeleteKey(ReceiptKey);
			SaveManager.DeleteKey(SignatureKey);
			SaveManager.DeleteKey(ProductIdKey);
			SaveManager.Save();
			if (onAccepted != null) onAccepted();
		};
		req.OnFinish += res =>
		{
			if (onFinish != null) onFinish();
		};
		StartCoroutine(req.Connect());
	}
}
