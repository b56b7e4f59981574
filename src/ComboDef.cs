using System;

/// <summary>
/// Values are single bits, so a list can belong to several categories by ORing them.
/// </summary>
[Flags]
public enum ComboCategory
{
	Top             = 1 << 0,		// 上位に表示するもの
	Order           = 1 << 1,		// 並び替え
	NormalFilter    = 1 << 2,		// フィルタ[通常編成]
	GroupLessonFilter  	= 1 << 3,		// フィルタ[レッスン編成]
	SpecialLessonFilter = 1 << 4,		// フィルタ[スペシャルレッスン編成]
	ItemProduceFilter   = 1 << 5,		// フィルタ[アイテムプロデュース編成]
	LibraryFilter       = 1 << 6,		// フィルタ[図鑑編成]
	Rarity          = 1 << 7,		// レアリティ
	UpperRarity     = 1 << 8,		// 上位レアリティ[スキル発現用]
	Type            = 1 << 9,		// タイプ
	Name            = 1 << 10,		// 名前[スキル発現用]
	PresentIdol     = 1 << 11,		// プレゼント選択(アイドル)
	PresentItem     = 1 << 12,		// プレゼント選択(アイテム)
	PresentOther    = 1 << 13,		// プレゼント選択(その他)
	PresentIdolOrder= 1 << 14,		// プレゼント並べ替え(アイドル)
	CharacterOrder  = 1 << 15,		// キャラクター一覧並べ替え
    OrnamentOrder   = 1 << 16,      // オーナメント一覧並び替え

	// よく使う複数指定
	AllCardFilter   = NormalFilter | GroupLessonFilter | SpecialLessonFilter | ItemProduceFilter,		// 編成に使われるフィルタ
	AllPresentFilter= PresentIdol  | PresentItem       | PresentOther,
}

/// <summary>
/// コンボリストの並び順の種類
/// </summary>
public enum ComboType
{
	GetDateDesc,	// 入手順(降順)
	RarityDesc,		// レア度(降順)
	RarityAsc,		// レア度(昇順)
	AtkDesc,		// 攻撃力(降順)
	AtkAsc,			// 攻撃力(昇順)
	HpDesc,			// 体力(降順)
	HpAsc,			// 体力(昇順)
	LvDesc,			// レベル(降順)
	LvAsc,			// レベル(昇順)
	CpDesc,			// CP(降順)
	CpAsc,			// CP(昇順)
	IntimateDesc,	// 密度(降順)
	IntimateAsc,	// 密度(昇順)
	TypeOrder,		// タイプ別
	All,
	PlatinumS,
	Platinum,
	GoldPlusS,
	GoldPlus,
	GoldS,
	Gold,
	SilverS,
	Silver,
	BronzeS,
	Bronze,
	SpecialCard,	// スパークルカード
	Duplicate,		// 消費カード重複
	SameBase,		// ベースカード同一
	Vocalist,
	VarietyIdol,
	Model,
	Player,
	Dancer,
	NoType,			// 無属性
	GodVoice,		// 神調
	Comedienne,		// 才女
	Actress,		// 女優
    StarPlayer,     // 才媛
    Trickster,      // 個性派
	/// <summary>
	/// The kana members run by default numbering to 48, and RecoveryItem is pinned at 49, right
	/// after them.
	/// </summary>
	あ,
	か,
	さ,
	た,
	な,
	は,
	ま,
	や,
	ら,
	わ,
	RecoveryItem = 49,	// 回復アイテム
	ProduceItem,		// プロデュースアイテム
	Ticket,				// チケット
	EventItem,			// イベントアイテム
	OtherItem,			// その他アイテム
	Money,				// お金
	FriendPoint,		// フレンドポイント
	SeventhCoin,		// セブンスコイン
    SeventhPoint,       // アイドルスカウト用ポイント
	Ornament,       // オーナメント
	Character,      // キャラクター
	IngLvDesc,          // キャラクター一覧用（降順）
	IngLvAsc,           // キャラクター一覧用（上昇）
	TensionDesc,        // キャラクター一覧用（降順）
	TensionAsc,         // キャラクター一覧用（上昇）
	OrnamentAtkDesc,    // オーナメント一覧用（降順）
	OrnamentAtkAsc,     // オーナメント一覧用（上昇）
	OrnamentHpDesc,     // オーナメント一覧用（降順）
	OrnamentHpAsc       // オーナメント一覧用（上昇）
}
