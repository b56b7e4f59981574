/*
 * Counts a percentage from one value to another over a fixed number of frames, drawing digit
 * sprites whose set switches each time the value passes a Border.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultNumberAnimation : MonoBehaviour
{
	[Serializable]
	private struct Data
	{
		[SerializeField]
		public int Border;

		[SerializeField]
		public Sprite[] Numbers;

		[SerializeField]
		public Sprite Percent;
	}

	[SerializeField]
	private LiveStageResultNumberAnimation.Data[] datas;

	[SerializeField]
	private Image percent;

	[SerializeField]
	private Image[] images;

	private int dataIndex;

	public void StartAnimation(int step, int from, int to)
	{
		base.StartCoroutine(this.animation(step, from, to));
	}

	private IEnumerator animation(int step, int from, int to)
	{
		int i = 1;
		while (i <= step)
		{
			// Integer math; e.g. step 20 from 0 to 85 shows 4 on the first frame and exactly 85 on
			// the last.
			this.setNumber(from + (to - from) * i / step);
			yield return null;
			i++;
		}
		yield break;
	}

	private void setNumber(int num)
	{
		// At most one sprite set is passed per call, and dataIndex is kept across calls and
		// animations.
		if (num > this.datas[this.dataIndex].Border)
		{
			this.dataIndex++;
			this.percent.sprite = this.datas[this.dataIndex].Percent;
		}
		int i = 0;
		// Digits fill images from the lowest: 85 puts 5 in images[0] and 8 in images[1]; leftover
		// images are hidden, so 0 hides every digit.
		while (num > 0)
		{
			this.images[i].gameObject.SetActive(true);
			this.images[i].sprite = this.datas[this.dataIndex].Numbers[num % 10];
			num /= 10;
			i++;
		}
		while (i < this.images.Length)
		{
			this.images[i].gameObject.SetActive(false);
			i++;
		}
	}
}
