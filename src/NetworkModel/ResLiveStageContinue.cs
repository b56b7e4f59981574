/*
 * Continue response with no fields of its own; all its data comes from ResChangeCoinBase.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	public class ResLiveStageContinue : ResChangeCoinBase
	{
		public static string ApiName = "live/continue";
	}
}
