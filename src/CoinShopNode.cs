/*
 * Renders one coin shop row: sale badge, coin count, limit, description and price label. Its
 * purchase button sends the row's product id to the list manager's CoinPurchaseManager.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopNode : ListNodeBase<CoinShopListData, CoinShopListManager, CoinShopScrollList>
{
    [SerializeField]
    RawImage iconImage;
    [SerializeField]
    GameObject saleImage;
    [SerializeField]
    Text name;
    [SerializeField]
    Text limit;
    [SerializeField]
    Text description;
    [SerializeField]
    CanvasButton purchaseButton;

    void Start()
    {
        // The handler is subscribed once in Start and reads Data at tap time, so a reused row buys
        // whatever product it currently shows.
        purchaseButton.ButtonTapped += delegate
        {
            listManager.PurchaseManager.StartPurchase(Data.ProductId);
        };
        
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (CoinShopListData)iData;
        saleImage.SetActive(Data.IsSale);
        // The "#,0" format groups thousands with no decimals; for example, 12000 shows as "12,000"
        // in a culture that uses commas.
        name.text = Data.CoinNum.ToString("#,0");
        limit.text = Data.Limit;
        description.text = Data.Description;

        ResourceManager.Instance.LoadTexture("icon_coin.jpg", t => {
            iconImage.texture = t;
        });
        // The price label is the grouped price followed by the baht suffix.
        purchaseButton.SetLabel(Data.Price.ToString("#,0") + " บาท");
        base.ChangeData(dataId, iData);
    }
}
