/// <summary>
/// Keys numbered 0 to 27 that name values kept per session, covering live-stage setup, lessons,
/// item production, PvP, my-page state, sort filters, gacha, the Ing screens, the present box and
/// the Jack boss and map.
/// </summary>
public enum SessionKey : int
{
	LiveStageChart = 0,
	LiveStageGuest = 1,
	LiveStageUnit = 2,
	LiveStagePointName = 3,
	LiveStagePanicTune = 4,
	LiveStagePlaceId = 5,
	GroupLessonBase = 6,
	SpecialLessonBase = 7,
	SpecialLessonPartner = 8,
	ItemProduceItemSelect = 9,
	LegendBossScenarioFileName = 10,
	LastMapType = 11,
	FirstWebviewDisplayed = 12,
	PvpSessionId = 13,
	PvpRival = 14,
	PvpUserEventStatus = 15,
	PerforMatchCommonData = 16,
	DisableMypageButton = 17,
	MypageForcePopup = 18,
	ChartSortFilterState = 19,
	ConditionalGacha = 20,
	IngHomeFirstEntered = 21,
	IngCharacterSelectFilter = 22,
	OpenIng = 23,
	IngHomeFromItemSelect = 24,
	PresentBoxStatus = 25,
	JackBossDifficulty = 26,
	JackMapPosition = 27,
}
