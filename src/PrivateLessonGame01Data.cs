using System;

using Donuts.Datas;
using Donuts;

/// <summary>
/// Lesson minigame settings loaded from JSON fields.
/// </summary>
public class PrivateLessonGame01Data
{
	/// <summary>
	/// 判定パターンデータ
	/// </summary>
	[JsonField]
	public PrivateLessonGame01DataPattern[] PrivateLessonGame01DataPattern
	{
		get;
		private set;
	}
	/// <summary>
	/// 判定テーブルデータ
	/// </summary>
	[JsonField]
	public PrivateLessonGame01DataLevel[] PrivateLessonGame01DataLevel
	{
		get;
		private set;
	}
	/// <summary>
	/// BGMファイル名
	/// </summary>
	[JsonField]
	public string BgmName
	{
		get;
		private set;
	}
	/// <summary>
	/// BPM
	/// </summary>
	[JsonField]
	public Int64 Bpm
	{
		get;
		private set;
	}
	/// <summary>
	/// 楽曲のBGM部分の小節数
	/// </summary>
	[JsonField]
	public Int64 MeasureNumBgm
	{
		get;
		private set;
	}
	/// <summary>
	/// 楽曲のレッスン部分の小節数
	/// </summary>
	[JsonField]
	public Int64 MeasureNumGame
	{
		get;
		private set;
	}
	/// <summary>
	/// 1拍の時間
	/// </summary>
	[JsonField]
	public Single OneBeatTime
	{
		get;
		// Beat and measure times are stored as loaded and are not worked out from Bpm here.
		private set;
	}
	/// <summary>
	/// 半拍の時間
	/// </summary>
	[JsonField]
	public Single HalfBeatTime
	{
		get;
		private set;
	}
	/// <summary>
	/// 1小節の時間
	/// </summary>
	[JsonField]
	public Single MeasureTime
	{
		get;
		private set;
	}
	/// <summary>
	/// BGMの開始時間
	/// </summary>
	[JsonField]
	public Single BgmStartTime
	{
		get;
		private set;
	}
	/// <summary>
	/// BGMフェードインのビート数
	/// </summary>
	[JsonField]
	public Single BgmFadeInBeat
	{
		get;
		private set;
	}
	/// <summary>
	/// モーション再生名一覧
	/// </summary>
	[JsonField]
	public String[] MotionNameTable
	{
		get;
		private set;
	}
}
