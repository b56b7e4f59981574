using System.Collections;
using System.Linq;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lesson schedule notice in the home screen's bottom menu: how many lessons run and the time left
/// until the first of them ends, counted down each second.
/// </summary>
public class IngHomeScheduleNode : IngHomeBottomMenuNodeBase
{
	[SerializeField] private Text lessonNum;
	[SerializeField] private Text remainingTime;
	[SerializeField] private RawImage characterImage;

	private long endTime;

	public override void Initialize(ResIngHomeMain res, TaskQueue task)
	{
		base.Initialize(res, task);

		lessonNum.text = res.lessonInfoList.Length.ToString();
		var first = res.lessonInfoList.OrderBy(l => l.endTime).First();
		endTime = first.endTime;
		task.EnqueueLoadTexture(first.character.Master.GetSquareFaceFileName(), t => characterImage.texture = t);
		updateRemainingTime();
	}

	void OnEnable()
	{
		// Run on the text: the node's own coroutines are stopped by every side panel animation.
		remainingTime.StartCoroutine(countDown());
	}

	IEnumerator countDown()
	{
		while (true)
		{
			updateRemainingTime();
			yield return new WaitForSeconds(1f);
		}
	}

	void updateRemainingTime()
	{
		// A lesson past its end shows 00:00:00.
		var rest = System.TimeSpan.FromSeconds(System.Math.Max(0, endTime - Utility.GetUnixTime()));
		remainingTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)rest.TotalHours, rest.Minutes, rest.Seconds);
	}
}
