/*
 * Models the library overview: how many entries the user has out of the total, and each character
 * id with a new flag.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLibraryMain : BaseResponse
	{
		public static string ApiName = "library/main";

		[JsonField]
		public long userLibraryNum { get; private set; }

		[JsonField]
		public long totalLibraryNum { get; private set; }

		[JsonField]
		public LibraryCharacter[] libraryCharacterList { get; private set; }
	}

	//------------------------------

	public class LibraryCharacter
	{
		[JsonField]
		public long characterId { get; private set; }

		[JsonField]
		public bool newFlg { get; private set; }
	}
}
