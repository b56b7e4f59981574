/*
 * Judgement grades and sound effect ids for live battles; LiveBattleSE starts at 1, so Note12_1 is
 * 2 and Perfect is 9.
 */
using NetworkModel;


public enum LiveBattleEvaluation
{
	None         = 0,
	Miss         = 1,
	Bad          = 2, 
	Perfect      = 3, 
}

public enum LiveBattleSE
{
	Note11_1 = 1,
	Note12_1,
	Note12_2,
	Note22_1,
	Note22_2,
	Note23_1,
	Note23_2,
	Note23_3,
	Perfect,
	AutoPerfect,
	Bad,
	Miss,
	Skill,
	GaugeUp,
	GaugeMax,
	Combo50,
	SpecialSkillTap1,
	SpecialSkillTap2,
	SpecialSkillTap3,
	SpecialSkill,
	CountDown,
	DamageStart1,
	DamageHit1,
	DamageStart2,
	DamageHit2,
	DamageStart3,
	DamageHit3,
	DamageStart4,
	DamageHit4,
	Change,
	Win,
	Draw,
	Lose,
	Change2,
}
