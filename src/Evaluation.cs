/// <summary>評価の列挙子</summary>
/// <remarks>
/// 〜Levelの名前だがキャラのNoとの対応関係が残っており
/// 安易に命名規則を変更できないため残留
/// </remarks>
public enum Evaluation
{
	None       = 0,
	Miss       = 1,
	Bad        = 2, 
	Good       = 3, 
	Great      = 4, 
	Perfect    = 5,
	/// <summary>
	/// Max is kept apart from Perfect because it plays from another sound bank.
	/// </summary>
	Max        = 6     // perfectの４種類とMaxはバンク参照が異なり、そのままだと別扱い
}
