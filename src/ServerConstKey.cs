/// <summary>
/// Keys numbered 0 to 15 that select constants such as prices, maximum counts, coin-limit timings
/// and review-prompt thresholds.
/// </summary>
public enum ServerConstKey : int
{
	LiveContinuePrice = 0,
	NnliveExtendPrice = 1,
	MaxGold = 2,
	MaxFriendPoint = 3,
	CoinLimitAlertTime = 4,
	CoinLimitNotificationTime = 5,
	ReviewLoginTargetCount = 6,
	ReviewMypageCountBorder = 7,
	MaxTrapSetNum = 8,
	MaxPresentNum = 9,
	FeverTimeMaxIconNum = 10,
	PanicTuneRulePage = 11,
	MaxLiveStageSeNum = 12,
	MaxOrnamentSlotNum = 13,
	MaxOwnOrnamentNum = 14,
	MaxLessonTicketNum = 15,
}
