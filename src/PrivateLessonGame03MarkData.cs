/*
 * Holds a fixed list of target flick directions, drawn at random at construction, and hands them
 * out one at a time. RemainingMark counts down as GetMarkData advances markIndex.
 */
using UnityEngine;

public class PrivateLessonGame03MarkData
{
	/// <summary>何番目の撮影指定か</summary>
	private int markIndex;
	/// <summary>撮影指定数</summary>
	public int MarkCount { get; private set; }
	/// <summary>残りの撮影指定数</summary>
	public int RemainingMark { get { return MarkCount - markIndex; } }
	/// <summary>撮影指定方向の表データ</summary>
	private PrivateLessonGame03Flick.Direction[] directionDatas;

	/// <summary>コンストラクタ</summary>
	public PrivateLessonGame03MarkData(int markNum, PrivateLessonGame03DataLongTable directionTable)
	{
		MarkCount = markNum;
		directionDatas = new PrivateLessonGame03Flick.Direction[markNum];
		for (int i = 0; i < markNum; i++)
		{
			// Each mark picks a random table entry, so a direction can repeat. The long value is
			// cast to Direction.
			directionDatas[i] = (PrivateLessonGame03Flick.Direction)(int)directionTable.Table[Random.Range(0, directionTable.Table.Length)];
		}
		markIndex = 0;
	}

	/// <summary>撮影指定の方向を返す</summary>
	public PrivateLessonGame03Flick.Direction GetMarkData()
	{
		// Returns the current direction, then advances the index. The caller must check
		// RemainingMark first, because the array holds only MarkCount entries.
		return directionDatas[markIndex++];
	}
}
