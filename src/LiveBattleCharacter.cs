/*
 * Shows one card during a live battle: portrait, attack and skill up/down icons, a running power
 * total with its animation, and the special-skill effect. SetCard must run before PlaySkillEffect,
 * which reads the card. A card with cardId 0 hides the object, and PlaySkillEffect returns early
 * for it.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Common;
using NetworkModel;

public class LiveBattleCharacter : MonoBehaviour
{
	[SerializeField] private RawImage image;
	[SerializeField] private GameObject atkUpIcon;
	[SerializeField] private GameObject atkDownIcon;
	[SerializeField] private GameObject skillUpIcon;
	[SerializeField] private GameObject skillDownIcon;
	[SerializeField] private Text powerText;
	[SerializeField] private Animation powerAnimation;

	[SerializeField] private Animation skillAnimation;
	[SerializeField] private Animation specialSkillAnimation;
	[SerializeField] private AnimationCallback specialSkillCallback;
	private LiveBattleCard card;

	private int lastCheckedAtk;
	private int power;

	private void Start()
	{
		// When the special-skill clip finishes, animation index 1 plays next.
		specialSkillCallback.OnFinish += () =>
		{
			specialSkillAnimation.Play(1);
		};
	}

	public void SetCard(LiveBattleCard card, bool useSmall)
	{
		this.card = card;
		gameObject.SetActive(card.cardId != 0);
		powerAnimation.gameObject.SetActive(card.cardId != 0);

		if (card.cardId != 0)
		{
			image.texture = useSmall ? card.SmallTexture : card.Texture;
			// Attack is reset and kept as the baseline that PlaySkillEffect compares against.
			card.ResetAtk();
			lastCheckedAtk = card.CurrentAtk;
		}
	}

	public void PlaySkillEffect(float skillEffectRate, float skillEffectDiff)
	{
		if (card.cardId == 0)
			return;

		// Attack icons compare current attack to the card's base atk; skill icons compare the rate
		// to 1.
		atkUpIcon.SetActive(card.CurrentAtk > card.atk);
		atkDownIcon.SetActive(card.CurrentAtk < card.atk);
		skillUpIcon.SetActive(skillEffectRate > 1f);
		skillDownIcon.SetActive(skillEffectRate < 1f);

		// Compares against the last checked attack: last 100 and current 120 plays index 1, a drop
		// or negative diff plays the default clip, and no change plays nothing.
		if (card.CurrentAtk > lastCheckedAtk || skillEffectDiff > 0)
			skillAnimation.Play(1);
		else if (card.CurrentAtk < lastCheckedAtk || skillEffectDiff < 0)
			skillAnimation.PlayDefault();

		lastCheckedAtk = card.CurrentAtk;
	}

	public void AddPower(int num, bool isSpecial)
	{
		power += num;
		powerText.text = power.ToString();

		// Stopping first makes a quick second add restart the clip.
		powerAnimation.Stop();
		powerAnimation.Play(isSpecial ? 1 : 0);
	}

	public void ReserPower()
	{
		power = 0;
		powerText.text = "0";
	}

	public void HideSpecialSkill()
	{
		specialSkillAnimation.gameObject.SetActive(false);
	}

	public void StandbySpecialSkill()
	{
		// Only starts the standby clip when the effect is hidden, so repeated calls do not restart
		// it.
		if (!specialSkillAnimation.gameObject.activeSelf)
		{
			specialSkillAnimation.PlayDefault();
			specialSkillAnimation.gameObject.SetActive(true);
		}
	}

	public void ActivateSpecialSkill()
	{
		specialSkillAnimation.Play(2);
	}
}
