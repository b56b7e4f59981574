/*
 * Keeps the song select settings in a static cache and saves them as JSON. Load returns the cache
 * if present. Otherwise it parses the saved value or makes defaults with category and difficulty
 * 1. It then pads PickupIds and saves. UpdateCategory goes through Load, so it works on the same
 * cached object.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Datas;

public class LiveStageSongSelectStatus {
	static LiveStageSongSelectStatus songSelectStatus;

	[JsonField]
	public int Category { get; set; }
	[JsonField]
	public int Difficulty { get; set; }
	[JsonField]
	public int[] PickupIds { get; set; }

	public static LiveStageSongSelectStatus Load() {
		if (songSelectStatus != null) return songSelectStatus;

		if (SaveManager.HasKey(SaveKey.songSelectStatus)) {
			songSelectStatus = Json.Parse<LiveStageSongSelectStatus>(SaveManager.GetString(SaveKey.songSelectStatus, string.Empty));
		} else {
			songSelectStatus = new LiveStageSongSelectStatus();
			songSelectStatus.Category = 1;
			songSelectStatus.Difficulty = 1;
		}

		// One slot per category up to the last enum value returned, so a last value of 4 gives 5
		// slots.
		var dummyPickupIdCount = (int)GameUtility.GetEnumValues<ChartCategory>().Last() + 1;
		// A missing array counts as empty, and longer arrays are kept as they are.
		var pickupIds = new List<int>(songSelectStatus.PickupIds ?? new int[0]);
		while (pickupIds.Count < dummyPickupIdCount) pickupIds.Add(0);
		songSelectStatus.PickupIds = pickupIds.ToArray();

		songSelectStatus.Save();
		return songSelectStatus;
	}
	public static void UpdateCategory(ChartCategory category) {
		var status = Load();
		status.Category = (int)category;
		status.Save();
	}

	public void Save() {
		SaveManager.SetString(SaveKey.songSelectStatus, Json.Stringify(this));
		SaveManager.Save();
	}
}
