using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PerforMatchTopBonusTimer
/// パーフォーマンスマッチトップの賞与タイマー
/// </summary>
public class PerforMatchTopBonusTimer : MonoBehaviour
{
	[SerializeField] Image frame;	//フレームのイメージ
	[SerializeField] Text txt;		//テキスト


    //分/秒を表すIndex
    private enum Type
	{
		Minute,
		Second
	}


	/// <summary>
	/// タイマーを開始し、終了時にCallbackを呼ぶ
	/// </summary>
	/// <param name="leftTime">Left time.</param>
	/// <param name="onFinish">On finish.</param>
	public void StartTimer(long leftTime, Action onFinish)
	{
		// Stopping earlier coroutines keeps two countdowns from writing to the same text and
		// firing two finish callbacks.
		StopAllCoroutines();
		frame.gameObject.SetActive(true);
		StartCoroutine(GameUtility.UpdateTimer(leftTime, (t) =>
		{
			updateTimer(t);
		}, () =>
		{
			frame.gameObject.SetActive(false);		//フレーム非表示
			onFinish();								//終了時のCallback
		}));
	}



	/// <summary>
	/// Update表示
	/// </summary>
	/// <param name="leftTime">Left time.</param>
	void updateTimer(long leftTime)
	{
       // Only the minutes and seconds parts are shown; hours are dropped, so 3,725 seconds (1h 2m
       // 5s) shows as 2 minutes 5 seconds.
       var times = TimeSpan.FromSeconds(leftTime);
		//分 秒 変換
		var timeMinutes = times.Minutes;
		var timeSeconds = times.Seconds;

		txt.text = MessageManager.GetMessage(MessageID.PerforMatchLimitTime,timeMinutes,timeSeconds);
	}
}
