/*
 * Declares the in-app purchase steps: initialize, check permission, list products, buy, consume.
 */
namespace Donuts.Common
{
	public interface IPurchase
	{
		void Initialize();
		void CheckPurchaseAllowed();
		void RequestProductList(string[] productIds);
		void StartPurchase(string productId, int productNum);
		void ConsumeProduct(string productId);
	}
}
