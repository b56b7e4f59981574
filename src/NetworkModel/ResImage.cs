/*
 * The image/result response model holds one image path.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResImage : BaseResponse
	{
		public static new string ApiName = "image/result";

		[Donuts.Datas.JsonField] public string imgPath { get; private set; }
	}
}
