/*
 * The friend/request/cancel response model adds no fields to BaseResponse.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResRequestCancel : BaseResponse
	{
		public static new string ApiName = "friend/request/cancel";
	}
}
