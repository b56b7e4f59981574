/*
 * The bundled ornament set response model returns the user's ornaments.
 */
namespace NetworkModel
{
	public class ResIngCharacterOrnamentSetbundle : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/character/ornament/setbundle";

		[Donuts.Datas.JsonField] public UserOrnament[] userOrnamentList { get; private set; }
	}
}
