/*
 * Shows a sale countdown in one text field; SetTime starts it and StopTime stops it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リミテッドショップ・タイマー
/// </summary>
public class LimitedShopTimer : MonoBehaviour
{
	private const string Colon = "<size=18>:</size>";

	[SerializeField]
	private Text number;

	private Coroutine timerCoroutine;

	public void SetTime(long limitTime, Action onFinish = null)
	{
		// Negative times clamp to 0. At 0 the label is drawn once and onFinish runs at once, with
		// no coroutine started.
		limitTime = Math.Max(0, limitTime);

		if (limitTime == 0)
		{
			this.updateData(limitTime);

			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}

		this.timerCoroutine = StartCoroutine(GameUtility.UpdateTimer(limitTime, updateData, onFinish));
	}

	private void updateData(long time)
	{
		// Only the largest unit is shown: 90000 s gives "01" plus the day label, 3700 s gives "01"
		// plus the hour label, and 125 s gives "02:05" with a smaller colon.
		var t = TimeSpan.FromSeconds(time);
		if (t.Days > 0)
		{
			this.number.text = t.Days.ToString("00") + MessageManager.GetMessage(MessageID.TimerLabelDay);
		}
		else if (t.Hours > 0)
		{
			this.number.text = t.Hours.ToString("00") + MessageManager.GetMessage(MessageID.TimerLabelHour);
		}
		else
		{
			this.number.text = t.Minutes.ToString("00") + Colon + t.Seconds.ToString("00");
		}
	}

	public void StopTime()
	{
		if (this.timerCoroutine != null)
		{
			this.StopCoroutine(this.timerCoroutine);
		}
	}
}
