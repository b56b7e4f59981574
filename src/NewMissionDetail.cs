/*
 * Fills a mission detail view with the description, progress text and percent text when present, a
 * gauge, the reward list, and a close button. The OK button is shown only for missions with a
 * scene name and loads that scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class NewMissionDetail : MonoBehaviour
{
	public void SetData(NetworkModel.UserMission mission)
	{
		this.missionContents.text = mission.description;
		// The progress and percent texts are optional in the prefab, so each is null-checked. The
		// gauge and list are not checked.
		if (this.progressText != null)
		{
			this.progressText.text = string.Format("{0} / {1}", mission.achievementNum, mission.targetNum);
		}
		if (this.percentText != null)
		{
			// The percentage is truncated toward zero, e.g. 7 of 9 gives 77.7, shown as "77%".
			this.percentText.text = string.Format("{0}%", (int)((float)mission.achievementNum * 100f / (float)mission.targetNum));
		}
		// The gauge's x scale equals the achieved fraction, e.g. 3 of 4 gives 0.75.
		this.progressGauge.SetLocalScaleX((float)mission.achievementNum / (float)mission.targetNum);
		this.closeButton.AddCancelSE();
		this.closeButton.onClick.AddListener(base.GetComponentInParent<NewMissionDetailPopup>().Hide);
		List<RewardItemListData> list = new List<RewardItemListData>();
		// An exception anywhere in this block stops the remaining setup, including the OK button,
		// without any error being raised.
		try
		{
			for (int i = 0; i < mission.rewards.Length; i++)
			{
				int reward_type = (int)mission.rewards[i].reward_type;
				long reward_id = mission.rewards[i].reward_id;
				long reward_num = mission.rewards[i].reward_num;
				RewardItemListData item = new RewardItemListData(reward_type, reward_id, reward_num, false);
				list.Add(item);
			}
			this.listManager.MakeList(list, null, 0f, 0f, -1f, -1f, 0);
			if (!string.IsNullOrEmpty(mission.sceneName))
			{
				this.okButton.AddTapSE();
				this.okButton.onClick.AddListener(delegate()
				{
					ServerCallbackAnalyzer.LoadScene(mission.sceneName);
				});
			}
			else
			{
				this.okButton.gameObject.SetActive(false);
			}
		}
		catch (Exception)
		{
		}
	}

	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Text missionContents;

	[SerializeField]
	private Text progressText;

	[SerializeField]
	private Text percentText;

	[SerializeField]
	private Transform progressGauge;

	[SerializeField]
	private ReceivedPresentListManager listManager;
}
