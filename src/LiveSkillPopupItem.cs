/*
 * Fills one popup row with a card's icon, name and leader live skill name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveSkillPopupItem : MonoBehaviour {
	[SerializeField] LiveStageIcon icon;
	[SerializeField] Text cardName;
	[SerializeField] Text skillName;
	[SerializeField] Text description;

	public void SetData(long cardId, ChartType chartType) {
		var master = CardMaster.GetByPK(cardId);
		icon.SetData(master, chartType);
		// The icon is set even when no card is found, but the texts keep their earlier values.
		if (master != null) {
			cardName.text = master.CardName;
			skillName.text = master.LiveSkillLeaderMaster.SkillName;
			description.text = master.LiveSkillLeaderMaster.Description;
		}
	}
}
