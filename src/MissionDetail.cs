using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Donuts;

// Token: 0x0200069E RID: 1694
public class MissionDetail : MonoBehaviour
{
	// Token: 0x06002A05 RID: 10757 RVA: 0x000CE494 File Offset: 0x000CC894
	public void SetData(NetworkModel.UserMission mission)
	{
		this.commonUISetter.SetData(mission);
		// Only the first reward's count is shown, paired with the mission's reward name; an empty
		// rewards array leaves the text blank.
		this.rewardText.text = mission.rewards.Any() ? string.Format("{0} × {1}", mission.RewardData.Name, mission.rewards[0].reward_num) : string.Empty;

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

	// Token: 0x040026E3 RID: 9955
	[SerializeField]
	private MissionDetailCommonUI commonUISetter;

	// Token: 0x040026E4 RID: 9956
	[SerializeField]
	private Text rewardText;

	// Token: 0x040026E5 RID: 9957
	[SerializeField]
	private Button okButton;

	// Token: 0x040026E6 RID: 9958
	[SerializeField]
	private Button closeButton;
}
