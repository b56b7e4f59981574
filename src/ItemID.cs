/// <summary>
/// Item ids of the item master (mitem.item_id) that the code names. The master data that ships with
/// the project must use these ids for these items.
/// </summary>
public enum ItemID
{
	CP30 = 3,                   // CP回復(30分): recovery items up to this id are always listed
	LessonTicket1 = 401,        // レッスンチケット(1回)
	LessonTicket3 = 402,        // レッスンチケット(3回)
	EventStarFull = 38,         // イベントスター全回復
	EventStarSmallHeal = 37,    // イベントスター小回復
}
