/// <summary>
/// コードと定義を合わせる必要があるので定義は追加(変更しないでください)
/// </summary>
public enum CueSheet
{
	/// <summary>
	/// Members map to the audio definitions by position, so new ones go at the end only.
	/// </summary>
	SE,
	Title,
	LiveSE,
	LiveBattle,
	general,
	AdvSE, // Advで利用する効果音
}
