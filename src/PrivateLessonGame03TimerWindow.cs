/*
 * Shows the remaining time as a whole-second number and a fill gauge. Each change of second sets a
 * new gauge target and restarts a one-second ease toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonGame03TimerWindow : MonoBehaviour
{
	/// <summary>残り時間ゲージ</summary>
	[SerializeField] private Image timeGauge;
	/// <summary>残り秒数テキスト</summary>
	[SerializeField] private Text timeText;
	/// <summary>ゲージのMAX値</summary>
	private float gaugeMax;
	/// <summary>アニメーション時間</summary>
	private float time;
	/// <summary>最終のゲージ割合</summary>
	private float fillTarget;
	/// <summary>アニメーション用のタイム計測</summary>
	private float animTime;
	/// <summary>前のタイム時間</summary>
	private int lastTime = -1;

	public void Initialize(float time)
	{
		this.time = time;
		gaugeMax = time;
		timeGauge.fillAmount = 1.0f;
		// lastTime starts at -1, so this first check always writes the text and the target.
		checkTimerUpdate((int)time);
		fillTarget = 1f;
	}
	public void UpdateTimerWindow(float deltaTime)
	{
		time = Mathf.Max(time - deltaTime, 0);
		if (checkTimerUpdate((int)time))
		{
			animTime = 0.0f;
		}

		animTime += deltaTime;
		if (animTime <= 1.0f)
		{
			// Lerping from the current fill with a growing factor eases the gauge. After one
			// second the fill holds until the next change of second.
			timeGauge.fillAmount = Mathf.Lerp(timeGauge.fillAmount, fillTarget, animTime);
		}
	}

	private bool checkTimerUpdate(int time)
	{
		if (time != lastTime)
		{
			lastTime = time;
			timeText.text = time.ToString();
			// Example: with 30 seconds in total and 15 remaining, the target is 0.5.
			fillTarget = time / gaugeMax;
			return true;
		}
		return false;
	}
}
