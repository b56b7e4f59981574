using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class MissionDetail : MonoBehaviour
{
	public void SetData(NetworkModel.UserMission mission)
	{
		this.commonUISetter.SetData(mission);
		// Only the first reward's count is shown, paired with the mission's reward name; an empty
		// rewards array leaves the text blank.
		this.rewardText.text = mission.rewards.Length > 0 ? string.Format("{0} × {1}", mission.RewardData.Name, mission.rewards[0].reward_num) : string.Empty;

		this.closeButton.AddCancelSE();
		this.closeButton.onClick.AddListener(base.GetComponentInParent<MissionDetailPopup>().Hide);
		// A mission with a scene name gets a jump button; otherwise the button is hidden.
		if (!string.IsNullOrEmpty(mission.sceneName))
		{
			this.okButton.AddTapSE();
			this.okButton.onClick.AddListener(delegate()
			{
				ServerCallbackAnalyzer.LoadScene(mission.sceneName);
			});
			return;
		}
		this.okButton.gameObject.SetActive(false);
	}

	[SerializeField]
	private MissionDetailCommonUI commonUISetter;

	[SerializeField]
	private Text rewardText;

	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Button closeButton;
}
