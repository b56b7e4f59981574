/*
 * Response to using an item in this event; it returns the updated user item and boost.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResJackUseItem : BaseResponse
	{
		public static string ApiName = "jack/item";

		[JsonField]
		public UserItem userItem { get; private set; }

		[JsonField]
		public Boost boost { get; private set; }
	}
}
