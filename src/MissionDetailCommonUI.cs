/*
 * Fills one mission row from a UserMission: description, the optional count and percentage texts,
 * a gauge scaled to the achieved fraction, and the first reward's icon, with a plus marker when
 * there is more than one reward.
 */
using NetworkModel;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionDetailCommonUI : MonoBehaviour
{
	[SerializeField]
	private RewardIcon iconData;

	[SerializeField]
	private Text missionContents;

	[SerializeField]
	private Text progressText;

	[SerializeField]
	private Text percentText;

	[SerializeField]
	private Transform progressGauge;

	[SerializeField]
	private GameObject plusImage;

	public void SetData(UserMission mission)
	{
		this.missionContents.text = mission.description;
		if (this.progressText != null)
		{
			this.progressText.text = $"{mission.achievementNum} / {mission.targetNum}";
		}
		if (this.percentText != null)
		{
			// The int cast truncates, so 2 of 3 shows 66%.
			this.percentText.text = $"{(int)((float)mission.achievementNum * 100f / (float)mission.targetNum)}%";
		}
		// The gauge's x scale is the raw fraction, so 1 of 4 gives 0.25.
		this.progressGauge.SetLocalScaleX((float)mission.achievementNum / (float)mission.targetNum);
		// Exceptions while reading rewards, such as a null rewards array, are logged and not
		// rethrown, so the texts and gauge already set stay as they are.
		try
		{
			if (mission.rewards.Length > 0)
			{
				long rewardType = mission.rewards[0].reward_type;
				long rewardId = mission.rewards[0].reward_id;
				long rewardNum = mission.rewards[0].reward_num;
				this.iconData.SetData(new RewardData(rewardType, rewardId, rewardNum));
			}
			// The plus image is only switched on here and never switched off.
			if (mission.rewards.Length > 1)
			{
				this.plusImage.SetActive(value: true);
			}
		}
		catch (Exception ex)
		{
			UnityEngine.Debug.LogException(ex);
		}
	}
}
