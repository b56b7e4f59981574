/*
 * Holds one free-coin detail for the coin limit list, starting unselected and not picked up.
 */
using NetworkModel;

public class CoinLimitListData : IListData
{
    public CoinLimitListData(FreeCoinDetail item)
	{
		IsSelected = false;
        IsPickuped = false;

        CoinDetail = item;
	}

	public bool IsSelected { get; set; }
	public bool IsPickuped { get; set; }

    public FreeCoinDetail CoinDetail { get; private set;}
}
