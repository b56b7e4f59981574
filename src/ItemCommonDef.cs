/// <summary>
/// アイテムのカテゴリー
/// </summary>
/// <remarks>
/// アクティベーターとしても使う
/// </remarks>
public enum ItemCategory
{
	Recovery         = 1,				// 回復アイテム
	ProduceItem      = 2,	            // プロデュースアイテム
	Ticket           = 4,				// チケット
	EventItem        = 5,				// イベントアイテム
	Other            = 99,				// その他アイテム
}

/// <summary>
/// アイテム効果(基本効果: カリスマ 以外の効果のみ)
/// </summary>
/// <remarks>
/// アクティベーターとして参照するとき用もある
/// </remarks>
public enum ItemEffectType : int
{
	/// <summary>
	/// Values repeat because each group of effects is read in its own context; a value can't be
	/// turned back into a single name.
	/// </summary>
	None					=  0,	// 効果なし
	Charisma				=  2,   // カリスマpt
	Lesson					=  7,	// レッスン発動
    VocalistPotentialUp     =  1,  // ボーカリストのボーナスポイントアップ
    VarietyIdolPotentialUp  =  2,  // バラドルのボーナスポイントアップ
	ModelPotentialUp        =  3,  // モデルのボーナスポイントアップ
	PlayerPotentialUp       =  4,  // プレイヤーのボーナスポイントアップ
    DancerPotentialUp       =  5,  // ダンサーのボーナスポイントアップ    
    CanGacha                =  1,  // ガチャ画面のセミコンプ、コンプ表示
    PrizeShop               =  3,  // プライズショップ
    Holollium               =  2,
    Speaker                 =  3,
    SpyConey                =  4,
    EpCharge                =  5,
    TryPoint                =  6,
    MediaJack               =  7,
    CorrectGuard            =  1,
    CardExtend              =  2,
    EpKey                   =  3,
}

/// <summary>
/// jack特別ADVシーンのタイプ
/// </summary>
public enum JackADVType
{
    EventStart,
    MapFirst,
    MapUpdate,
    GuerrillaStart,
    RoundEnd,
    EventEnd
}
