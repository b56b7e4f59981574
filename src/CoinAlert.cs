/*
 * Shows a coin-limit alert with a live countdown, and opens the coin detail popup on tap, but only
 * while the player has the alert enabled. Each call to AlertOn restarts the timer, and each timer
 * tick goes to updateTime.
 */
using System;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

public class CoinAlert : MonoBehaviour
{
	[SerializeField]
	private Text alertText;

	private NetworkModel.CoinDetail coinDetail;

	public void AlertOn(NetworkModel.CoinDetail detail)
	{
		// Clearing the old timer and click handlers first keeps repeated calls from running two
		// countdowns or opening the popup twice.
		StopAllCoroutines();
		base.GetComponent<Button>().onClick.RemoveAllListeners();
		if (!SingletonBase<global::Player>.Instance.IsCoinAlertOn())
		{
			gameObject.SetActive(false);
			return;
		}
		coinDetail = detail;
		gameObject.SetActive(true);
		long totalSeconds = SingletonBase<global::Player>.Instance.GetNextCoinLimit();
		StartCoroutine(GameUtility.UpdateTimer(totalSeconds, updateTime));
		base.GetComponent<Button>().onClick.AddListener(delegate
		{
			BasePopUp<CoinDetailPopup>.CreateInstance(delegate(CoinDetailPopup popup)
			{
				popup.Show();
			}, PopUpAlphaType.Light);
		});
		base.GetComponent<Button>().AddTapSE();
	}

	private void updateTime(long leftTime)
	{
		if (leftTime <= 0)
		{
			alertText.text = MessageManager.GetMessage(MessageID.CoinExpirationAlert);
			return;
		}
		string text = string.Empty;
		TimeSpan timeSpan = TimeSpan.FromSeconds(leftTime);
		// Only the largest non-zero unit is shown. For example, 90000 seconds is 1 day and 1 hour,
		// so only the day count is used. Under a minute the prefix is empty and only the coin
		// amount remains.
		if (timeSpan.Days > 0)
		{
			text = "อีก " + timeSpan.Days + " วัน ";
		}
		else if (timeSpan.Hours > 0)
		{
			text = "อีก " + timeSpan.Hours + " ชั่วโมง ";
		}
		else if (timeSpan.Minutes > 0)
		{
			text = "อีก " + timeSpan.Minutes + " นาที ";
		}
		else
		{
			text = string.Empty;
		}
		text += coinDetail.nextLimitCoin;
		alertText.text = MessageManager.GetMessage(MessageID.CoinLimitAlert, text);
	}
}
