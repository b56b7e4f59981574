/// <summary>
/// ガチャボーナスアイテム
/// </summary>
public enum GachaBonusItemType : int
{
    Normal = 1,
    Bonus = 2,
}

/// <summary>
/// ガチャ終了タイプ
/// </summary>
public enum GachaEndTimeType : int
{
    None = 0,
    Limit = 1,
    Countdown = 2
}

/// <summary>
/// ガチャ 実行タイプ
/// </summary>
public enum GachaExecType : int
{
    Normal = 1,
    EventBox = 2,
}

/// <summary>
/// ガチャ 表示状態タイプ
/// </summary>
public enum GachaReleaseType : int
{
    Open = 1,
    Openable = 2,
    Closed = 3,
    Unopen = 4,
}
