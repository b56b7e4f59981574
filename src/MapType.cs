/// <summary>
/// 都市タイプ
/// </summary>
public enum MapType
{
	/// <summary>
	/// 自動判別
	/// </summary>
	Auto = 0,
	/// <summary>
	/// 通常都市
	/// </summary>
	Normal = 1,
	/// <summary>
	/// デイリー都市
	/// </summary>
	Daily  = 2,
	/// <summary>
	/// レジェンド都市
	/// </summary>
	Legend = 4,
}
