/*
 * The boss result response model reuses ResJackBattleUserResult with its own ApiName.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResJackBattleBossResult : ResJackBattleUserResult
	{
		public static new string ApiName = "jack/battle/boss/result";
	}
}
