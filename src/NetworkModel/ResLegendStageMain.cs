/*
 * Models the stage list reply: a daily flag and one UserLegend per entry. Each UserLegend carries
 * progress values from the server and looks up its master record by legendId when first asked.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLegendStageMain : BaseResponse
	{
		public static string ApiName = "legend/main";

		[JsonField]
		public UserLegend[] userLegendList { get; private set; }

		[JsonField]
		public bool hasDaily { get; private set; }
	}

	//------------------------------

	public class UserLegend
	{
		[JsonField]
		public long legendId { get; private set; }

		[JsonField]
		public bool scenarioFlg { get; private set; }

		[JsonField]
		public long level { get; private set; }

		[JsonField]
		public long win { get; private set; }

		[JsonField]
		public long needWins { get; private set; }

		[JsonField]
		public string nextReward { get; private set; }

		[JsonField]
		public bool cutinFlg { get; private set; }

		[JsonField]
		public string bgImageName { get; private set; }

		[JsonField]
		public long bossId { get; private set; }

		[JsonField]
		public long partyType { get; private set; }

		/// <summary>
		/// Cached after the first read; a null lookup result is not kept, so the lookup runs again
		/// next time.
		/// </summary>
		private LegendMaster master;
		public LegendMaster Master {
			get {
				if (master == null) {
					master = LegendMaster.GetByPK(legendId);
				}
				return master;
			}
		}
	}
}
