/*
 * Shows a base stat value, and when the effected value is higher it tweens the number up to it.
 * When the tween ends, the value is recolored and the effected value is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class LiveBattlePreparationStatusPanel : MonoBehaviour
{
	[SerializeField] private Text status;
	[SerializeField] private Text diff;
	[SerializeField] private Text fade;
	[SerializeField] private uTweenText textTween;
	[SerializeField] private Color32 upColor;

	/// <summary> 演出再生モードか判定 </summary>
	public bool IsStatusUp { get; private set; }

	public void Initialize(float baseValue, float effectedValue)
	{
		status.text = baseValue.ToString();
		fade.text = effectedValue.ToString();

		var value = effectedValue - baseValue;
		// The shown difference is effected minus base, e.g. 120 and 100 give "+20".
		diff.text = "+" + value;

		// Only a positive difference sets up the tween, so StartAnimation does nothing for equal
		// values.
		IsStatusUp = value > 0;
		if (IsStatusUp)
		{
			textTween.from = baseValue;
			textTween.to = effectedValue;
			textTween.onFinished.AddListener(() =>
			{
				status.color = upColor;
				fade.gameObject.SetActive(true);
			});
		}
	}

	public void StartAnimation()
	{
		if (!IsStatusUp)
		{
			return;
		}
		textTween.enabled = true;
		diff.gameObject.SetActive(true);
	}
}
