/// <summary>
/// Skill effects from None at 0; Max, at 5, is one past AddExtraPoint.
/// </summary>
public enum SkillType : int
{
	None = 0,
	AddEvaluation = 1,
	AddScorePoint = 2,
	AddLifePoint = 3,
	AddExtraPoint = 4,
	Max = 5,
}
