/// <summary>
/// Turns playback time into beats and turns of 64 beats each. UpdateTime reports OnBeat for at most
/// one new beat per call and stops advancing after the last beat of the final turn.
/// </summary>
public class LiveBattleTime
{
	/// <summary> 小節毎のビート数 </summary>
	private const int MaxBeat = 64;

	/// <summary> 1ビートにかかる時間 </summary>
	private readonly float beatTime;

	/// <summary> 曲開始の基準となるタイミング </summary>
	private readonly float startTime;

	/// <summary> 次の拍数 </summary>
	private int nextBeat;

	public LiveBattleTime(GearbattleChartMaster chart)
	{
		Chart = chart;

		// For 120 BPM, one beat takes 30/120 = 0.25 s, and startTime is StartBeat of those.
		beatTime = 30f / chart.Bpm;
		startTime = beatTime * chart.StartBeat;
	}

	public int Turn { get; private set; }
	public int Beat { get; private set; }
	public bool OnBeat { get; private set; }
	public float FloatBeat { get; private set; }
	public GearbattleChartMaster Chart { get; private set; }
	/// <summary> 最終楽曲か </summary>
	public bool IsLastTurn { get { return Turn == Chart.MaxTurn; } }

	public void UpdateTime(float time)
	{
		// 開始地点にもどす
		time -= startTime;
		// 現在の拍数
		float beat = time / beatTime;

		// nextBeat advances by one per call, so a skipped frame catches up over the following
		// calls.
		OnBeat = nextBeat <= beat;
		if (OnBeat)
		{
			// 小節、ビート、次の拍数の更新
			Beat = nextBeat % MaxBeat;
			// For example, nextBeat 130 gives Beat 2 and Turn 3.
			Turn = nextBeat / MaxBeat + 1;
			nextBeat++;

			// 最終小節の終端を迎えた場合は、以降拍が進まないよう次の拍数を最大値にする
			if (IsLastTurn && Beat == MaxBeat - 1)
			{
				nextBeat = int.MaxValue;
			}
		}

		// FloatBeat is the fractional beat within the current turn.
		FloatBeat = beat - ((Turn - 1) * MaxBeat);
	}
}
