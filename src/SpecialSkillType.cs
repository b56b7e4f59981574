/// <summary>
/// Special skill kinds: None at 0, then AtkUp and TripleAttack.
/// </summary>
public enum SpecialSkillType : int
{
	None = 0,
	AtkUp = 1,
	TripleAttack = 2,
}
