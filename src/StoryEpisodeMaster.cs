using System.Linq;
using UnityEngine;

/// <summary>
/// StoryEpisodeMaster
/// </summary>
public class StoryEpisodeMaster : MasterBase<StoryEpisodeMaster>
{
	public int CityId { get; private set; }
	public int VoiceId { get; private set; }
	public string Name { get; private set; }

	/// <summary>
	/// Gets the by pk.
	/// </summary>
	/// <returns>The by pk.</returns>
	/// <param name="values">Values.</param>
	public static StoryEpisodeMaster GetByPK(long id)
	{
		// This table is keyed by CityId, so only the first episode row per city is reachable here.
		return MasterBase<StoryEpisodeMaster>.Load().FirstOrDefault(d => d.CityId == id);
	}

	public string IdString
	{
		// CityId is padded to three digits, so 5 gives "EPISODE.1.0-005".
		get { return "EPISODE.1.0-" + CityId.ToString("000"); }
	}
}
