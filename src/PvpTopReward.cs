/*
 * Shows the next event reward with the points still needed to reach it and the current total, or
 * hides itself when there is no next reward. FadeOut eases the frame's CanvasGroup alpha from 1 to
 * 0 over the given duration.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class PvpTopReward : MonoBehaviour
{
	[SerializeField]
	CanvasGroup frame;
	[SerializeField]
	RewardIcon rewardIcon;
	[SerializeField]
	Text rewardText;
	[SerializeField]
	ImageString nextBorder;
	[SerializeField]
	ImageString total;

	public void Initialize(TaskQueue queue, EventReward nextReward, long totalPoint)
	{
		if(nextReward == null)
		{
			gameObject.SetActive(false);
			return;
		}

		var rewardData = new RewardData(nextReward);

		rewardIcon.SetData(rewardData);
		rewardText.text = rewardData.Name + " × " + rewardData.Num;

		nextBorder.Initialize(ImageString.Type.PvpTopReward);
		total.Initialize(ImageString.Type.PvpTopReward);

		// Shows the remaining points. For example, a border of 5000 and a total of 3200 shows
		// 1800.
		nextBorder.SetText(nextReward.border - totalPoint);
		total.SetText(totalPoint);
	}

	public void FadeOut(float duration)
	{
		// The final callback pins alpha to exactly 0 after easing.
		StartCoroutine(GameUtility.Easing(duration,
			t => frame.alpha = 1f - t,
			() => frame.alpha = 0f));
	}
}
