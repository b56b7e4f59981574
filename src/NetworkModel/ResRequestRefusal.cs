/*
 * The friend/notice/refusal response model adds no fields to BaseResponse.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResRequestRefusal : BaseResponse
	{
		public static new string ApiName = "friend/notice/refusal";
	}
}
