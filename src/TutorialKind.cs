/// <summary>
/// Tutorial steps with explicit, non-contiguous ids, and the declaration order does not follow
/// value order.
/// </summary>
public enum TutorialKind : int
{
	SelectCharacter = 40,
	PrologueADV = 1,
	SelectTypeADV = 2,
	SelectType = 3,
	SelectMap = 4,
	BattlePre = 16,
	BattlePre2 = 17,
	BattleResult = 18,
	LiveSongSelect = 31,
	LiveGuestSelect = 32,
	LiveUnitSelect = 33,
	LivePlay = 34,
	LiveResult = 35,
	Gacha = 20,
	GachaResult = 21,
}
