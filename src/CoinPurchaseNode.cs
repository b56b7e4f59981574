/*
 * Fills one coin-purchase row from its SaleCoin record: the name, the price, a shared coin icon
 * loaded asynchronously, and a purchase button. The button passes the row's product id to the
 * CoinPurchaseManager found among the node's parents.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Network;
using Donuts.Model;
using Donuts.Master;
using Donuts.Common;
using Donuts.SceneLoadParameter;
using Text = UnityEngine.UI.Text;

public class CoinPurchaseNode : ListNodeBase<CoinPurchaseListData, CoinPurchaseListManager, CoinPurchaseScrollList >
{
    [SerializeField]
    Text itemName;
    [SerializeField]
    Text price;
    [SerializeField]
    RawImage itemImage;
    [SerializeField]
    CanvasButton purchase;
    public string ProductId;
    
    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (CoinPurchaseListData)iData;
        NetworkModel.SaleCoin coinData = Data.SaleCoin;
        ProductId = Data.SaleCoin.productId;
        itemName.text = coinData.saleCoinName;
        price.text = coinData.price.ToString();
        // The texture is assigned in a callback, so the text fields update before the icon
        // appears.
        ResourceManager.Instance.LoadTexture("icon_coin.jpg", tex => {
               itemImage.texture = tex;
           });
        purchase.SetType(MessageID.ButtonLabelPurchase);
        purchase.ButtonTapped += delegate
        {
            // ProductId is read from the field at tap time, so the tap uses the id set by the most
            // recent ChangeData.
            GetComponentInParent<CoinPurchaseManager>().StartPurchase(ProductId);
        };
        base.ChangeData(dataId, iData);
    }
}
