/*
 * The friend/notice/consent response model adds no fields to BaseResponse.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResRequestConsent : BaseResponse
	{
		public static new string ApiName = "friend/notice/consent";
	}
}
