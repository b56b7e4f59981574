/*
 * The gacha/charalimited/release response model holds a new end time and one changed user item.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResGachaCharaLimitedRelease : BaseResponse
	{
		public static new string ApiName = "gacha/charalimited/release";

		[Donuts.Datas.JsonField] public long endTime { get; private set; }
		[Donuts.Datas.JsonField] public UserItem userItem { get; private set; }
	}
}
