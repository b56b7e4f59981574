using System;

using Donuts.Datas;
using Donuts;

public class PrivateLessonGame01DataPattern
{
	/// <summary>
	/// 判定パターン
	/// </summary>
	[JsonField]
	public PrivateLessonGame01DataPatternData[] Table
	{
		get;
		private set;
	}
}

/// <summary>
/// 0 marks a marker, and any other value is the level table index plus one, so a value of 3 points
/// to index 2.
/// </summary>
public class PrivateLessonGame01DataPatternData
{
	/// <summary>
	/// テーブルのIndexを記載
	///  0=>マーカー
	///  それ以上=>テーブルIndex+1
	/// </summary>
	[JsonField]
	public Int64[] Data
	{
		get;
		private set;
	}
}
