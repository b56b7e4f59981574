/*
 * Holds chart settings read from JSON: tempo, audio cue, start beat, background type and one
 * LevelData per level. LevelData.Initialize turns that level's tick counts into seconds from the
 * tempo.
 */
using Donuts.Datas;

public class ChartJson {
	const float StartOffset = 0.2f;

	[JsonField]
	public int bpm { get; private set; }
	[JsonField]
	public string acb { get; private set; }
	[JsonField]
	public int startBeat { get; private set; }
	[JsonField]
	public int bgType { get; private set; }
	[JsonField]
	public LevelData[] levelList { get; private set; }

	/// <summary>
	/// Seconds up to startBeat, less 0.2; bpm 120 with startBeat 4 gives 0.5 * 4 - 0.2 = 1.8.
	/// </summary>
	public float StartTime { get { return 60.0f / bpm * startBeat - StartOffset; } }
}
public class LevelData {
	[JsonField]
	public int speed { get; private set; }
	[JsonField]
	public int targetScore { get; private set; }
	[JsonField]
	public int noteInterval { get; private set; }
	[JsonField]
	public string noteData { get; private set; }
	[JsonField]
	public int effectInterval { get; private set; }
	[JsonField]
	public string effectData { get; private set; }

	public float BeatTime { get; private set; }
	public float MeasureTime { get; private set; }
	public float ShowTime { get; private set; }
	public float NoteToTime { get; private set; }
	public float EffectToTime { get; private set; }
	public int PrevTime { get; set; }

	/// <summary>
	/// The derived times stay 0 until this runs.
	/// </summary>
	public void Initialize(int bpm) {
		BeatTime = 60.0f / bpm;
		MeasureTime = BeatTime * 4;
		// Counts are in 480 ticks per beat: bpm 120 gives BeatTime 0.5, so speed 960 gives
		// ShowTime 1.0 second.
		float coefficient = BeatTime / 480.0f;
		ShowTime = speed * coefficient;
		NoteToTime = noteInterval * coefficient;
		EffectToTime = effectInterval * coefficient;
	}
}
