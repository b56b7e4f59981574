using System.Collections.Generic;
using NetworkModel;

public enum CardCompatibility
{
	None,
	Good,
	Bad
}

/// <summary>
/// Returns whether card passes, given the whole list for filters that compare against other cards.
/// </summary>
public delegate bool CardFilter(List<UserCard> list, UserCard card);

public enum CardFilterType
{
	Type,
	Rarity,
	Other
}

public enum CardMessageIndex
{
	Default,
	WebViewDefault,
	SpecialLesson,			// スペシャルレッスンの結果
	ItemProduce,			// アイテムプロデュースの結果
	SkillGet,				// スキル細胞活性化の結果
	TypeChange,				// タイプチェンジの結果
	Battle,
}

/// <summary>
/// Only the first value is fixed at 0; the rest count up from it, so inserting a member renumbers
/// every later one.
/// </summary>
public enum CardOrder
{
	GetDateDesc = 0,	// 入手日時(降順)
	Rarity,				// レア度
	Name,				// 名前
	Atk,				// 攻撃力
	Hp,					// 体力
	Lv,					// Lv
	Cp,					// Cp
	Intimate,			// 密度
	SparkleCount,		// スパークル数
}

public enum CardRole
{
	Normal = 0,
	SparkleJoker,
}

/// <summary>
/// カードの属性種別です。
/// </summary>
public enum CardType : int
{
	Vocalist = 1,
	VarietyIdol = 2,
	Model = 3,
	Player = 4,
	Dancer = 5,
	GodVoice = 6,
	Comedienne = 7,
    Actress = 8,
    StarPlayer = 9,
    Trickster = 10,

	NoType = 11,
}

public enum CharacterVoiceType : int
{
	LiveStageResultS = 10,
	LiveStageResult = 11,
    LiveStageStart = 12,
}

/// <summary>
/// 譜面キャンペーンのタイプ
/// </summary>
public enum ChartCampaign
{
	/// <summary>
	/// 限界突破キャンペーン
	/// </summary>
	LevelLimitBreak = 6,
	/// <summary>
	/// 借り歌キャンペーン
	/// </summary>
	MultiPanicClear = 200,
}

/// <summary>
/// 譜面カテゴリ(通常、マカロン、イベント、ヘビーローテーション)
/// </summary>
public enum ChartCategory
{
	Normal = 1,
	Event = 3,
	HeavyRotation = 4,
	Macaroon = 6,
	NewSong = 7,
    MultiPanic = 8,
    CardLimited = 9,
}

public enum ChartSort
{
	Default,		// 譜面リストで渡された順
	NameAsc,		// 曲名(昇順)
	NameDesc,		// 曲名(降順)
	DifficultyStarDesc,	// 難易度(降順)
	DifficultyStarAsc,	// 難易度(昇順)
}

/// <summary>
/// 曲のタイプの種類
/// </summary>
public enum ChartType : int
{
	/// <summary>
	/// Single-bit flags for the five base types, so a chart can carry several types at once.
	/// </summary>
	dummy   = 0,
	vocal   = 1 << 0,
	variety = 1 << 1,
	model   = 1 << 2,
	player  = 1 << 3,
	dancer  = 1 << 4,
	/// <summary>
	/// 31 is the five flags ORed together (1+2+4+8+16).
	/// </summary>
	all  = 31,
}
