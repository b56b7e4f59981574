/*
 * Battle result response whose only field is the battle data, readable through IResBattleResult.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLegendBattleResult : BaseResponse, IResBattleResult
	{
		public static string ApiName = "legend/battle/result";

		[JsonField]
		public Battle battle { get; private set; }
	}
}
