// Stand-in for the platform store (billing service, not available here) behind IPurchase: answers unpaid. Nothing is
// bought and no receipt is made; a purchase attempt ends cancelled. Only a test's own call may set TestPaid.
using System;
using System.Collections.Generic;

namespace Donuts.Common
{
	public class StorePurchaseStandIn : IPurchase
	{
		// Only a test sets this (default false; no game code sets it): purchases then succeed with a plain,
		// unsigned receipt, which the game's own receipt check still has to accept.
		public static bool TestPaid;

		// The store's answers, one event a kind, as the caller of IPurchase hears them.
		public event Action PurchaseSupported;
		public event Action PurchaseNotSupported;
		public event Action<List<string>> GetProductListSucceeded;
		public event Action GetProductListFailed;
		public event Action<string, string> PurchaseSucceeded;
		public event Action PurchaseFailed;
		public event Action PurchaseCancelled;

		readonly Dictionary<string, string> unconsumedReceipts = new Dictionary<string, string>();
		readonly HashSet<string> listedProducts = new HashSet<string>();
		bool initialized;
		int orderSerial;

		public bool IsInitialized { get { return initialized; } }

		// Bought but not yet consumed products, product id to receipt.
		public IDictionary<string, string> UnconsumedReceipts
		{
			get { return new Dictionary<string, string>(unconsumedReceipts); }
		}

		public void Initialize()
		{
			initialized = true;
		}

		public void CheckPurchaseAllowed()
		{
			if (initialized)
			{
				raise(PurchaseSupported);
			}
			else
			{
				raise(PurchaseNotSupported);
			}
		}

		public void RequestProductList(string[] productIds)
		{
			if (!initialized || productIds == null)
			{
				raise(GetProductListFailed);
				return;
			}
			var listed = new List<string>();
			foreach (var id in productIds)
			{
				if (!string.IsNullOrEmpty(id))
				{
					listedProducts.Add(id);
					listed.Add(id);
				}
			}
			if (GetProductListSucceeded != null)
			{
				GetProductListSucceeded(listed);
			}
		}

		public void StartPurchase(string productId, int productNum)
		{
			if (!initialized || productNum <= 0 || productId == null || !listedProducts.Contains(productId))
			{
				raise(PurchaseFailed);
				return;
			}
			if (!TestPaid)
			{
				// No payment can be made here: the buyer never completes the store's sheet.
				raise(PurchaseCancelled);
				return;
			}
			if (unconsumedReceipts.ContainsKey(productId))
			{
				// A store sells a consumable again only after the last one was consumed.
				raise(PurchaseFailed);
				return;
			}
			orderSerial++;
			var receipt = string.Format("{{\"orderId\":\"test-{0}\",\"productId\":\"{1}\",\"quantity\":{2}}}", orderSerial, productId, productNum);
			unconsumedReceipts.Add(productId, receipt);
			if (PurchaseSucceeded != null)
			{
				PurchaseSucceeded(receipt, string.Empty);
			}
		}

		public void ConsumeProduct(string productId)
		{
			if (productId != null)
			{
				unconsumedReceipts.Remove(productId);
			}
		}

		static void raise(Action handler)
		{
			if (handler != null)
			{
				handler();
			}
		}
	}
}
