/*
 * Coin shop list manager that exposes a CoinPurchaseManager assigned in the inspector, so rows can
 * start purchases through it.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopListManager : ListManagerBase<CoinShopListData, CoinShopScrollList>
{
    [SerializeField]
    CoinPurchaseManager purchaseManager;
    public CoinPurchaseManager PurchaseManager
    {
        get { return purchaseManager; }
    }
}
