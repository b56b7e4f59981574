/*
 * Models the reply sent before a boss battle. It holds the user's point status and a LegendBoss
 * record: ids, party name and type, level, win count, hp, and the background image and music
 * names.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLegendBattlePreparation : BaseResponse
	{
		public static string ApiName = "legend/battle/preparation";

		[JsonField]
		public UserStatusForPointChange userStatus { get; private set; }

		[JsonField]
		public LegendBoss legendBoss { get; private set; }
	}

	//------------------------------

	public class LegendBoss
	{
		[JsonField]
		public long legendId { get; private set; }

		[JsonField]
		public long bossId { get; private set; }

		[JsonField]
		public string partyName { get; private set; }

		[JsonField]
		public long partyType { get; private set; }

		[JsonField]
		public long level { get; private set; }

		[JsonField]
		public long win { get; private set; }

		[JsonField]
		public long hp { get; private set; }

		[JsonField]
		public string bgImageName { get; private set; }

		[JsonField]
		public string bgmSoundName { get; private set; }
	}
}
