/*
 * Fills a detail view for one potential type of a card. It resolves the potential card for
 * potentialData.cardTypeId and shows its type name and leader skill name and description. It
 * passes the same data to the gauge and calls onFinish right away, without waiting on any load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupItemProduceSkillDetail : MonoBehaviour
{
	[SerializeField]
	private Text typeNameText;
	[SerializeField]
	private Text skillText;
	[SerializeField]
	private Text infoText;
	[SerializeField]
	private ItemProducePotentialGauge gauge;

	public void SetData(ItemProduceCardPotentialPanel cardPotentialPanel, NetworkModel.UserCard card, NetworkModel.Potential potentialData, Action onFinish)
	{
		var cardMasterData = card.GetPotentialCard(potentialData.cardTypeId);

		this.typeNameText.text = cardMasterData.CardTypeMaster.TypeName;
		this.skillText.text = cardMasterData.SkillLeaderMaster.SkillName;
		this.infoText.text = cardMasterData.SkillLeaderMaster.Description;
		this.gauge.SetData(cardPotentialPanel, potentialData, cardMasterData);

		onFinish();
	}
}
