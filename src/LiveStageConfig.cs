/*
 * Holds live-stage tuning values filled from JSON through the JsonField properties. The
 * constructor publishes the most recently created instance as Instance, which other code reads,
 * e.g. HPManager picks damages or bigHallDamages from it. Those two arrays are indexed by
 * evaluation value.
 */
using Donuts;
using Donuts.Datas;

public class LiveStageConfig {
	public static LiveStageConfig Instance { get; private set; }

	public LiveStageConfig()
	{
		Instance = this;
	}

	[JsonField]
	public int bgFramePerMeasure { get; private set; }

	[JsonField]
	public float longMiddleAppearRate { get; private set; }

	[JsonField]
	public float longMiddleSeRate { get; private set; }

	[JsonField]
	public float scoreMagnification { get; private set; }

	[JsonField]
	public float calibrationDelta { get; private set; }

	[JsonField]
	public float calibrationEvaluation { get; private set; }

	[JsonField]
	public float[][] evaluations { get; private set; }

	[JsonField]
	public float[] rankRates { get; private set; }

	[JsonField]
	public ComboScoreRate[] comboScoreRates { get; private set; }

	[JsonField]
	public float[] evaluationScoreRates { get; private set; }

	[JsonField]
	public float longScoreRate { get; private set; }

	[JsonField]
	public int[] damages { get; private set; }

	[JsonField]
	public int[] bigHallDamages { get; private set; }

	[JsonField]
	public int[] sistersPoints { get; private set; }
}

/// <summary>
/// Pairs a combo count with a rate, both read from JSON.
/// </summary>
public class ComboScoreRate
{
	[JsonField]
	public int combo { get; private set; }

	[JsonField]
	public float rate { get; private set; }
}
