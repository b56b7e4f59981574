/*
 * Persisted carousel pick index and difficulty, cached in a static instance. Load returns the
 * cache if present. Otherwise it parses the saved JSON or creates defaults (index 0, difficulty
 * 1), and it writes the result back. Save stores the JSON and flushes SaveManager.
 */
using Donuts;
using Donuts.Datas;

public class PrivateLessonSelectStatus
{
	public static PrivateLessonSelectStatus Load()
	{
		if (privateLessonStatus != null)
		{
			return privateLessonStatus;
		}
		if (SaveManager.HasKey(SaveKey.privateLessonStatus))
		{
			privateLessonStatus = Json.Parse<PrivateLessonSelectStatus>(SaveManager.GetString(SaveKey.privateLessonStatus));
		}
		else
		{
			privateLessonStatus = new PrivateLessonSelectStatus();
			privateLessonStatus.PickupIndex = 0;
			privateLessonStatus.Difficulty = 1;
		}
		privateLessonStatus.Save();
		return privateLessonStatus;
	}

	[JsonField] public int PickupIndex { get; set; }
	[JsonField] public int Difficulty { get; set; }

	public void Save()
	{
		SaveManager.SetString(SaveKey.privateLessonStatus, Json.Stringify(this));

		SaveManager.Save();
	}
	/// <summary>
	/// Shared by every caller, so changes on the instance from Load are seen by later Loads.
	/// </summary>
	static PrivateLessonSelectStatus privateLessonStatus;
}
