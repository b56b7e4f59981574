/*
 * The gacha/reset response model returns the gacha entries after a reset.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResGachaReset : BaseResponse
	{
		public static new string ApiName = "gacha/reset";

		[Donuts.Datas.JsonField] public Gacha[] gacha { get; private set; }
	}
}
