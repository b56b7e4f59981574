using System;

using Donuts.Datas;
using Donuts;

/// <summary>
/// Entry order is fixed, so the PerTable indices listed above must keep this order.
/// </summary>
public class PrivateLessonGame01DataLevel
{
	/// <summary>
	/// 判定テーブルのParcent
	///  要素
	///　0 = 更に高
	///  1 = 高
	///  2 = 普通
	///  3 = 低
	///  4 = 更に低
	///  5 = NG
	///  6 = ターン終了
	///  7 = ゲーム終了
	/// </summary>
	[JsonField]
	public Single[] PerTable
	{
		get;
		private set;
	}
}
