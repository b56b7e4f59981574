/*
 * The ing/mail/main response model returns the mail list with its maximum count and three id
 * lists, one per mail type.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngMailMain : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/mail/main";

		[Donuts.Datas.JsonField] public IngMail[] mailList { get; private set; }
		[Donuts.Datas.JsonField] public long mailMax { get; private set; }
		[Donuts.Datas.JsonField] public long[] selfishMailList { get; private set; }
		[Donuts.Datas.JsonField] public long[] tensionMailList { get; private set; }
		[Donuts.Datas.JsonField] public long[] ingPointMailList { get; private set; }
	}
}
