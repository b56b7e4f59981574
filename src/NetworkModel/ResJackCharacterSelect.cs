/*
 * Response for a character select request; it carries no fields of its own.
 */
using Donuts.Network;

namespace NetworkModel
{
	public class ResJackCharacterSelect : BaseResponse
	{
		public static string ApiName = "jack/characterselect";
	}
}
