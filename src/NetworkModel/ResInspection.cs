/*
 * The inspection response model holds a review flag and a url.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResInspection : BaseResponse
	{
		public static new string ApiName = "inspection";

		[Donuts.Datas.JsonField] public bool review { get; private set; }
		[Donuts.Datas.JsonField] public string url { get; private set; }
	}
}
