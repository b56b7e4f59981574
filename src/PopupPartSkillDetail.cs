/*
 * Shows a card's member skill and leader skill names and descriptions from its master data. The
 * leader texts are filled either way; the lock overlay is switched on only when
 * IsLeaderSkillLocked returns true.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPartSkillDetail : MonoBehaviour
{
	[SerializeField]
	private Text skillName;
	[SerializeField]
	private Text skillDescription;
	[SerializeField]
	private Text leaderSkillName;
	[SerializeField]
	private Text leaderSkillDescription;
	[SerializeField]
	private GameObject leaderSkillLocked; // リーダースキルが開放していなかったらONに切り替える

	public void SetData(NetworkModel.UserCard card)
	{
		var skillMasterData = card.Master.SkillMemberMaster;
		this.skillName.text = skillMasterData.SkillName;
		this.skillDescription.text = skillMasterData.Description;

		var leaderSkillMasterData = card.Master.SkillLeaderMaster;
		this.leaderSkillName.text = leaderSkillMasterData.SkillName;
		this.leaderSkillDescription.text = leaderSkillMasterData.Description;
		this.leaderSkillLocked.SetActive(card.IsLeaderSkillLocked());
	}
}
