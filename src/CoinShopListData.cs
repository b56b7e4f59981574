/*
 * Row data for the coin shop, copied field by field from a SaleCoin record at construction. Only
 * the selection and pickup flags can change afterwards.
 */
using Donuts;
using Donuts.Master;
using Donuts.Network;
using UnityEngine.UI;

public class CoinShopListData : IListData
{
    public bool IsSelected { get; set; }
    public bool IsPickuped { get; set; }
    public string ProductId { get; private set; }
    public long CoinNum { get; private set; }
    public long Price { get; private set; }
    public string Description { get; private set; }
    public string Limit { get; private set; }
    public bool IsSale { get; private set; }

    public CoinShopListData(NetworkModel.SaleCoin item)
    {
        ProductId = item.productId;
        // CoinNum comes from saleCoinNum, which the row displays as its name.
        CoinNum = item.saleCoinNum;
        Price = item.price;
        Description = item.description;
        Limit = item.limit;
        IsSale = item.isSale;
    }
}
