/*
 * The ornament set response model returns the ornament limits, a broken ornament value and the
 * changed user ornaments.
 */
namespace NetworkModel
{
	public class ResIngCharacterOrnamentSet : Donuts.Network.BaseResponse
	{
		public static new string ApiName = "ing/character/ornament/set";

		[Donuts.Datas.JsonField] public OrnamentLimitInfomarion[] ornamentList { get; private set; }
		[Donuts.Datas.JsonField] public long brokenOrnament { get; private set; }
		[Donuts.Datas.JsonField] public UserOrnament[] changeOrnamentList { get; private set; }
	}
}
