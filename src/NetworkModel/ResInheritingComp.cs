/*
 * The inheriting/comp response model adds no fields to BaseResponse.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResInheritingComp : BaseResponse
	{
		public static new string ApiName = "inheriting/comp";
	}
}
