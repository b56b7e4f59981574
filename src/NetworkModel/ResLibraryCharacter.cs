/*
 * Models one character's library detail: intimacy and fan counts with their maximums, plus flags
 * per card for display, newness and full intimacy. All values are server data; there is no client
 * logic.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLibraryCharacter : BaseResponse
	{
		public static string ApiName = "library/detail";

		[JsonField]
		public long intimatePoint { get; private set; }

		[JsonField]
		public long maxIntimatePoint { get; private set; }

		[JsonField]
		public long fanNum { get; private set; }

		[JsonField]
		public long maxFanNum { get; private set; }

		[JsonField]
		public LibraryCard[] libraryCardList { get; private set; }
	}

	//------------------------------

	public class LibraryCard
	{
		[JsonField]
		public long cardId { get; private set; }

		[JsonField]
		public bool displayFlg { get; private set; }

		[JsonField]
		public bool newFlg { get; private set; }

		[JsonField]
		public bool intimateMaxFlg { get; private set; }
	}
}
