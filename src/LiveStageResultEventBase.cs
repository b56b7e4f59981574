/*
 * Shared event-result logic for derived parts. initializeEvent shows event points through the
 * before/after widget, loads reward images and sets up the next-reward row. It also picks
 * lastTween: the next-reward row if one exists, else the last reward image, else the serialized
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultEventBase : LiveStageResultPart
{
	[SerializeField]
	protected LiveStageResultBeforeAfter eventPoint;
	[SerializeField]
	protected RawImage[] rewards;
	[SerializeField]
	protected FrameTween lastTween;
	[SerializeField]
	protected FrameTween nextReward;
	[SerializeField]
	protected ImageString nextRewardNum;
	[SerializeField]
	protected RewardIcon nextRewardIcon;
	[SerializeField]
	protected Text nextRewardText;

	protected void initializeEvent (TaskQueue task, NetworkModel.LiveStageEventInfoBase info)
	{
		eventPoint.SetData (info.getUserEventPoint, info.userEventPoint);

		// Only as many rewards as there are image slots are shown; a null list shows none.
		var rewardsNum = info.rewardEventPointList != null ? Mathf.Min (this.rewards.Length, info.rewardEventPointList.Length) : 0;
		for (int i = 0; i < rewardsNum; i++) {
			var reward = info.rewardEventPointList [i];
			var rewardImage = rewards [i];
			task.EnqueueLoadTexture (new RewardData (reward).CardOrIconFileName, tex => {
				rewardImage.gameObject.SetActive (true);
				rewardImage.texture = tex;
				var layoutElement = rewardImage.GetComponent<LayoutElement> ();
				// Keeps the texture's aspect at the preferred width; for example, width 200 with a
				// 512x256 texture gives height 100.
				var height = layoutElement.preferredWidth * tex.height / tex.width;
				layoutElement.preferredHeight = height;
			});
		}

		var next = info.nextRewardEventPoint;
		if (next != null) {
			nextReward.gameObject.SetActive (true);
			nextRewardNum.Initialize (ImageString.Type.LiveStageScore30);
			// Shows the points still needed; for example, border 1000 with 750 points gives 250.
			nextRewardNum.SetText (next.border - info.userEventPoint);
			var nextData = new RewardData (next);
			nextRewardIcon.SetData (nextData);
			nextRewardText.text = nextData.Name;
			if (nextData.Type != RewardType.Card)
				nextRewardText.text += " × " + nextData.Num;
			lastTween = nextReward;
		} else if (rewardsNum >= 1) {
			lastTween = rewards [rewardsNum - 1].GetComponent<FrameTween> ();
		}
	}
}
