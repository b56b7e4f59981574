/*
 * Holds the four Text fields for the member and leader live skill names and descriptions.
 */
using UnityEngine.UI;

/// <summary>
/// アイドル詳細ライブスキルタブ
/// </summary>
public class IdolDetailLiveSkill : UnityEngine.MonoBehaviour
{
	public Text LiveMemberSkillName;
	public Text LiveMemberSkillDescription;
	public Text LiveLeaderSkillName;
	public Text LiveLeaderSkillDescription;
}
