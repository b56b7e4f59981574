/*
 * JSON-mapped data: an array of characters, each holding one episode id.
 */
using Donuts.Datas;
using Donuts.Network;

public class CharacterDetailEpisode
{
	[JsonField]
	public CharacterData[] characters { get; private set; }

	public class CharacterData
	{
		[JsonField]
		public long episodeId { get; private set; }
	}
}
