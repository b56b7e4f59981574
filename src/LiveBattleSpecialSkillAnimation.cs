/*
 * Plays the special-skill cut-in for the cards whose skill is not None. The active skill count
 * chooses both the setting and the animation clip.
 */
using System;
using System.Linq;
using Helpers;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class LiveBattleSpecialSkillAnimation : MonoBehaviour
{
	[Serializable]
	private class AnimationSetting
	{
		[SerializeField] public RawImage[] Characters;
		[SerializeField] public Image[] EffectIcons;
	}

	[SerializeField] private Animation anime;
	[SerializeField] private AnimationSetting[] animationSettings;
	[SerializeField] private Sprite[] effectIconSprites;
	[SerializeField] private GameObject center;

	/// <summary> 再生 </summary>
	public void Play(LiveBattleCard[] cards, SpecialSkillType[] skills)
	{
		var numSkill = skills.Count(s => s != SpecialSkillType.None);
		if (numSkill == 0)
		{
			return;
		}

		// Setting k-1 and clip k-1 are for exactly k skills, so both arrays need one entry per
		// possible count.
		var setting = animationSettings[numSkill - 1];
	
		// j packs the active skills into consecutive slots, e.g. skills at 0 and 2 fill slots 0
		// and 1.
		for (int i = 0, j = 0; i < skills.Length; i++)
		{
			if (skills[i] == SpecialSkillType.None)
			{
				continue;
			}
			setting.Characters[j].texture = cards[i].Texture;
			setting.EffectIcons[j].sprite = effectIconSprites[(int)skills[i]];
			j++;
		}
	
		gameObject.SetActive(true);
		anime.Play(numSkill - 1);
	
		// The center object and SE are triggered only when center is inactive, so repeat plays
		// while it is active stay silent.
		if (!center.activeSelf)
		{
			center.SetActive(true);
			LiveBattleSE.SpecialSkill.Play();
		}
	}
}
