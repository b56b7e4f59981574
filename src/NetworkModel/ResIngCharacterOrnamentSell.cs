/*
 * The ornament sell response model returns the user's money and seventhPoint after the sale.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngCharacterOrnamentSell : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/character/ornament/sell";

		[Donuts.Datas.JsonField] public UserStatusForIngCharacterOrnamentSell userStatus { get; private set; }
	}

	public class UserStatusForIngCharacterOrnamentSell
	{
		[Donuts.Datas.JsonField] public long money { get; private set; }
		[Donuts.Datas.JsonField] public long seventhPoint { get; private set; }
	}
}
