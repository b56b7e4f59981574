using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of the team battle animation: the cards it fights with in this round and the effects
/// shown over its half of the cut-in (team bonus, the card's attack and HP, type advantage) and
/// its audience bonus.
/// </summary>
public class PerforMatchBattler : MonoBehaviour
{
	/// <summary>
	/// What the cut-in shows for a card, in the order it appears.
	/// </summary>
	public enum TeamBattleTypeEffect
	{
		Team,
		Param,
		Advantage,
	}

	/// <summary>Cut-in background and status frame for each team type (team 1 is index 0).</summary>
	[SerializeField] private Texture2D[] bgTypeTextures;
	[SerializeField] private Texture2D[] statusFrameTextures;
	/// <summary>Card name frame for each LiveCardType.</summary>
	[SerializeField] private Texture2D[] nameFrameTextures;

	[SerializeField] private GameObject teamEffect;
	[SerializeField] private GameObject advantageEffect;
	[SerializeField] private GameObject paramRoot;
	[SerializeField] private Text atkText;
	[SerializeField] private Text hpText;
	[SerializeField] private GameObject audienceEffect;

	public List<PerforMatchBattleAnimationCard> CardList { get; private set; }

	public Texture2D bg_type_L { get; private set; }
	public Texture2D status_frame { get; private set; }

	public void Initialize(TaskQueue queue, long team, List<PerforMatchBattleAnimationCard> cards)
	{
		CardList = cards;
		bg_type_L = bgTypeTextures[team - 1];
		status_frame = statusFrameTextures[team - 1];

		foreach (var card in cards)
		{
			var target = card;
			queue.EnqueueLoadTexture(target.Master.GetStandUpIllustFileName(), t => target.StandUpIllust = t);
			queue.EnqueueLoadTexture(target.Master.GetNameBGFileName(), t => target.NameTexture = t);
			target.NameFrame = nameFrameTextures[(int)target.Master.CardTypeMaster.LiveCardType];
		}

		HideCutinPhaseEffect();
		audienceEffect.SetActive(cards.Any(c => c.AudienceBonus != null));
	}

	/// <summary>
	/// Shows one effect for the card at the given place in the order (from 1). Team and advantage
	/// marks show only on a card that got that bonus; playSE sounds the bonus once.
	/// </summary>
	public void SetCutinPhaseEffect(int number, TeamBattleTypeEffect effect, bool playSE)
	{
		var card = CardList.FirstOrDefault(c => c.Number == number);
		if (card == null)
		{
			return;
		}

		switch (effect)
		{
			case TeamBattleTypeEffect.Team:
				showBonus(teamEffect, card.TeamBonus != null, playSE);
				break;
			case TeamBattleTypeEffect.Advantage:
				showBonus(advantageEffect, card.AdvantageBonus != null, playSE);
				break;
			case TeamBattleTypeEffect.Param:
				atkText.text = card.Atk.ToString();
				hpText.text = card.Hp.ToString();
				paramRoot.SetActive(true);
				break;
		}
	}

	void showBonus(GameObject mark, bool hasBonus, bool playSE)
	{
		mark.SetActive(hasBonus);
		if (hasBonus && playSE)
		{
			SoundManager.Instance.PlaySE(SE.BattlePowerUp);
		}
	}

	public void HideCutinPhaseEffect()
	{
		teamEffect.SetActive(false);
		advantageEffect.SetActive(false);
		paramRoot.SetActive(false);
	}

	public void HideAudienceEffect()
	{
		audienceEffect.SetActive(false);
	}
}
