/*
 * The bundled takeoff response model wraps each broken ornament value in its own BrokenOrnament
 * object.
 */
namespace NetworkModel
{
	public class ResIngCharacterOrnamentTakeoffSetbundle : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/character/ornament/takeoffsetbundle";

		[Donuts.Datas.JsonField] public BrokenOrnament[] brokenOrnamentList { get; private set; }
	}

	public class BrokenOrnament
	{
		[Donuts.Datas.JsonField] public long brokenOrnament { get; private set; }
	}
}
