/*
 * One prize shop item row, with its category, prize, price, trade limit, priority, reset type and
 * start and end times. GetByPK finds it by ShopPrizeId and returns null when none matches.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// PrizeshopItemMaster
/// </summary>
public class PrizeshopItemMaster : MasterBase<PrizeshopItemMaster>
{
	public int ShopPrizeId { get; private set; }
	public int ShopCategory { get; private set; }
	public int Category { get; private set; }
	public int PrizeType { get; private set; }
	public int PrizeId { get; private set; }
	public int PrizeNum { get; private set; }
	public string PrizeName { get; private set; }
	public string Description { get; private set; }
	public int Price { get; private set; }
	public int TradeCountLimit { get; private set; }
	public int Priority { get; private set; }
	public int ResetType { get; private set; }
	public int StartTime { get; private set; }
	public int EndTime { get; private set; }
	public int DeleteFlg { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static PrizeshopItemMaster GetByPK(params long[] values)
	{
		// Any extra key values are ignored; only values[0] is compared against ShopPrizeId.
		return MasterBase<PrizeshopItemMaster>.Load().FirstOrDefault(d => d.ShopPrizeId == values[0]);
	}
}
