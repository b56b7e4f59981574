/*
 * Extends the shared card status panel with an intimacy readout and member and leader skill
 * descriptions. It also adds a SetData for another player's card that fills level, HP, ATK,
 * experience bar and intimacy directly from that card, bypassing the base SetData.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

/// <summary>
/// カード画面のステータス
/// </summary>
public class IdolDetailStatus : CardInfo
{
	[SerializeField] private Text intimate;
	[SerializeField] private Text memberSkillDescription;
	[SerializeField] private Text leaderSkillDescription;

	public override void SetData(UserCard card)
	{
		base.SetData(card);

		this.intimate.text = card.Master.GetIntimateFraction(card.intimatePoint);
	}

	public override void SetData(CardMaster master, bool isLevelMax = false)
	{
		base.SetData(master, isLevelMax);
		// A bare master has no intimacy progress, so it shows the fraction for 0 points.
		this.intimate.text = master.GetIntimateFraction(0);
	}

	public void SetData(PlayerUnitCard card)
	{
		// The card's level fields are cast to int to match setLevel.
		base.setLevel((int)card.level, (int)card.levelMax, false);
		this.hp.text = card.hp.ToString();
		this.atk.text = card.atk.ToString();
		this.exp.SetLocalScaleX(UserCardBase.GetExpProgress(card.level, card.levelMax, card.exp, card.Master.RarityId));
		this.intimate.text = card.Master.GetIntimateFraction(card.intimatePoint);
	}

	protected override void setCommon(CardMaster master)
	{
		base.setCommon(master);

		// スキル説明文 
		this.memberSkillDescription.text = master.SkillMemberMaster.Description;
		this.leaderSkillDescription.text = master.SkillLeaderMaster.Description;
	}
}
