/*
 * The ing/mail/setbundle response model returns the updated mail list.
 */
using Donuts.Datas;

namespace NetworkModel
{
	public class ResIngMailSetbundle : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/mail/setbundle";

		[Donuts.Datas.JsonField] public IngMail[] mailList { get; private set; }
	}
}
