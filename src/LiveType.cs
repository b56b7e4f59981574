/// <summary>
/// ゲームモードのタイプ
/// </summary>
public enum LiveType
{
	/// <summary>
	/// Order matters, since Normal's value is 2.
	/// </summary>
	Calibration,	//	キャリブレーション
	Test,			//	テスト演出
	Normal,			//	ゲームモード
	Pvp,			//	PvP
	NextNumberLive,	// 次は数字ライブ
}
