/*
 * The ing/mail/set response model returns the updated mail list.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngMailSet : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/mail/set";

		[Donuts.Datas.JsonField] public IngMail[] mailList { get; private set; }
	}
}
