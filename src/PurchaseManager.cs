using System;
using System.Collections.Generic;
using Donuts.Common;

/// <summary>
/// The game's side of the platform store: calls go to the store through IPurchase, and the store's
/// answers come back as this class's events.
/// </summary>
public class PurchaseManager : SingletonBase<PurchaseManager>
{
	public event Action PurchaseSupported;
	public event Action PurchaseNotSupported;
	public event Action<List<string>> GetProductListSucceeded;
	public event Action GetProductListFailed;
	public event Action PurchaseFailed;
	public event Action PurchaseCancelled;
	public event Action<string, string> PurchaseSucceeded;
	/// <summary> (receipt, signature, productId, retry): a product bought before is still unconsumed in the store. </summary>
	public event Action<string, string, string, Action> HasUnconsumedProduct;

	readonly StorePurchaseStandIn storeEvents;
	readonly IPurchase store;

	/// <summary> The product of the purchase started last, kept with its receipt until the server accepts it. </summary>
	public string PurchasingProductId { get; private set; }

	public PurchaseManager()
	{
		storeEvents = new StorePurchaseStandIn();
		store = storeEvents;
		storeEvents.PurchaseSupported += () => raise(PurchaseSupported);
		storeEvents.PurchaseNotSupported += () => raise(PurchaseNotSupported);
		storeEvents.GetProductListSucceeded += ids => { if (GetProductListSucceeded != null) GetProductListSucceeded(ids); };
		storeEvents.GetProductListFailed += () => raise(GetProductListFailed);
		storeEvents.PurchaseFailed += () => raise(PurchaseFailed);
		storeEvents.PurchaseCancelled += () => raise(PurchaseCancelled);
		storeEvents.PurchaseSucceeded += (receipt, signature) => { if (PurchaseSucceeded != null) PurchaseSucceeded(receipt, signature); };
		store.Initialize();
	}

	public void CanMakePayments()
	{
		store.CheckPurchaseAllowed();
	}

	public void GetProductList(string[] productIds)
	{
		store.RequestProductList(productIds);
	}

	/// <summary>
	/// A product still unconsumed in the store is not bought again: its receipt is handed on first.
	/// </summary>
	public void StartPurchase(string productId, int productNum)
	{
		PurchasingProductId = productId;
		string receipt;
		if (productId != null && HasUnconsumedProduct != null && storeEvents.UnconsumedReceipts.TryGetValue(productId, out receipt))
		{
			HasUnconsumedProduct(receipt, string.Empty, productId, () => StartPurchase(productId, productNum));
			return;
		}
		store.StartPurchase(productId, productNum);
	}

	public void ConsumeProduct(string productId)
	{
		store.ConsumeProduct(productId);
	}

	static void raise(Action handler)
	{
		if (handler != null)
		{
			handler();
		}
	}
}
