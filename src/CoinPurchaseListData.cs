/// <summary>
/// Holds one sale-coin item for the coin purchase list, starting unselected and not picked up.
/// </summary>
public class CoinPurchaseListData : IListData
{
    public NetworkModel.SaleCoin SaleCoin;

    public CoinPurchaseListData(NetworkModel.SaleCoin item)
	{
		IsSelected = false;
        IsPickuped = false;
        SaleCoin = item;
	}

	public bool IsSelected { get; set; }
	public bool IsPickuped { get; set; }
}
