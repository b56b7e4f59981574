/*
 * The boss preparation response model reuses every field of the user preparation response and
 * changes only ApiName.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResJackBattleBossPreparation : ResJackBattleUserPreparation
	{
		public static new string ApiName = "jack/battle/boss/preparation";
	}

	public class JackBossInfo
	{
		[Donuts.Datas.JsonField] public long bossPartyId { get; private set; }
		[Donuts.Datas.JsonField] public string difficulty { get; private set; }
		[Donuts.Datas.JsonField] public RewardItem[] rewardList { get; private set; }
	}
}
