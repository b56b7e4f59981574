/*
 * The ornament takeoff response model returns one broken ornament value.
 */
namespace NetworkModel
{
	public class ResIngCharacterOrnamentTakeoff : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/character/ornament/takeoff";

		[Donuts.Datas.JsonField] public long brokenOrnament { get; private set; }
	}
}
