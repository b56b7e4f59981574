/// <summary>
/// Numeric ids for the help web view; WebViewManager.OpenHelp casts them to int, so
/// HelpHintID.Charisma becomes viewHint=2. HelpSubID values repeat, for example Sell and
/// AffiliatedIdols both equal 5.
/// </summary>
public enum HelpHintID
{
    None = 0,
    _,
    Charisma,
    Ticket,
    Calibration,
}
public enum HelpID
{
    None = 0,
    About,
    MyPage,
    Option,
    Status,
    Idol,
    Scout,
    Legend,
    Battle,
    Episode,
    Produce,
    Unit,
    Friend,
    OtherPlayer,
    Gacha,
    LiveStage,
    Inherit,
    Hint,
    License,
    Mission,
	LiveBattle,
	Ing,
	PlayerInfo,
}

public enum HelpSubID
{
    None,
    DailyScout = 2,
    GroupLesson = 2,
    SpecialLesson,
    ItemProduce,
    Sell,
    PrivateLesson = 2,
    SongSelect = 2,
    EpisodePage = 2,
    AffiliatedIdols = 5,
    Dormitory,
    MultiPanic = 13,
}
