/// <summary>
/// Turns a timing offset into an evaluation and plays its sound. Offsets up to -0.5 are Bad, those
/// above -0.5 up to 0.5 are Perfect, and those above 0.5 up to 5 are Bad.
/// </summary>
public class LiveBattleEvaluator
{
	public const float MissTime = 0.75f;

	private readonly float[] EvaluationTimes = new float[] { -0.5f, 0.5f, 5f };
	private readonly LiveBattleEvaluation[] Evaluations = new LiveBattleEvaluation[]
	{
		LiveBattleEvaluation.Bad,
		LiveBattleEvaluation.Perfect,
		LiveBattleEvaluation.Bad
	};

	public LiveBattleEvaluation Get(float time)
	{
		var index = 0;
		while (time > EvaluationTimes[index])
			index++;

		return Evaluations[index];
	}

	/// <summary>
	/// Auto play always uses the AutoPerfect sound, whatever the evaluation.
	/// </summary>
	public void PlaySE(LiveBattleEvaluation evaluation, bool isAuto)
	{
		(!isAuto ? getSE(evaluation) : LiveBattleSE.AutoPerfect).Play();
	}

	private LiveBattleSE getSE(LiveBattleEvaluation evaluation)
	{
		// Any evaluation other than Perfect or Bad plays the Miss sound.
		switch (evaluation)
		{
			case LiveBattleEvaluation.Perfect:
				return LiveBattleSE.Perfect;
			case LiveBattleEvaluation.Bad:
				return LiveBattleSE.Bad;
			default:
				return LiveBattleSE.Miss;
		}
	}
}
