/*
 * Shows the chart's song name and picks the type and difficulty sprites by using those values as
 * array indices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットセレクト・譜面情報
/// </summary>
public class PvpUnitSelectChart : MonoBehaviour
{
	[SerializeField]
	private Text songName;
	[SerializeField]
	private Image chartType;
	[SerializeField]
	private Image difficultyImage;
	[SerializeField]
	private Sprite[] typeSprites;
	[SerializeField]
	private Sprite[] difficultySprites;

	public void Initialize(NetworkModel.Chart chart)
	{
		this.songName.text = chart.MusicMaster.MusicName;
		// A value beyond the array length throws IndexOutOfRangeException.
		this.chartType.sprite = this.typeSprites[chart.MusicMaster.Type];
		this.difficultyImage.sprite = this.difficultySprites[chart.Master.Difficulty];
	}
}
