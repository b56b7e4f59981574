/*
 * Shows one side of a battle result. SetData adds up the default and modified attack and HP over
 * the side's cards, fills each card view and the total fields, and counts the bonuses.
 * UpdateRemainingHp is then called with each new HP value. If the value is unchanged, it clears
 * the damage text and shows the aura. Otherwise the cards shake and a coroutine counts the
 * remaining-HP text toward the new value over 0.4 seconds. When HP reaches zero, the coroutine
 * makes this side and the linked enemy side each show a win or lose icon based on their own stored
 * hp.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PerforMatchBattleAnimationResultPlayer : MonoBehaviour
{
	const float AuraFadeTime = 0.1f;

	const float NumberAnimationTime = 0.4f;

	readonly Color32 NumberUpColor = new Color32(251, 131, 248, 255);

	/// <summary>
	/// Shake settings passed to every card: 20 along x over 0.4 seconds.
	/// </summary>
	readonly Hashtable Shaker = iTween.Hash("x", 20, "time", 0.4f);

	[SerializeField]
	private Image panelImage;

	[SerializeField]
	private Color[] panelColors;

	[SerializeField]
	private GameObject aura;

	[SerializeField]
	private PerforMatchBattleAnimationResultCard[] cards;

	[SerializeField]
	private Text totalAtk;

	[SerializeField]
	private Text totalAtkEffect;

	[SerializeField]
	private Text totalHp;

	[SerializeField]
	private Text totalHpEffect;

	[SerializeField]
	private Text remainingHp;

	[SerializeField]
	private Text damage; //ダメージの計算結果

	[SerializeField]
	private Text advantageBonus;

	[SerializeField]
	private Text teamBonus;

	[SerializeField]
	private GameObject audienceBonus;

	//勝利後はこちらのUIに切り替え;
	[SerializeField]
	private GameObject winIcon;
	[SerializeField]
	private GameObject loseIcon;


	[SerializeField]
	private PerforMatchBattleAnimationResultPlayer enemy;

	private List<PerforMatchBattleAnimationCard> data;

	/// <summary>
	/// These totals are only ever added to with +=, so a second SetData call adds onto the previous
	/// sums.
	/// </summary>
	private long defaultAtk;
	private long atk;

	private long defaultHp;
	private long hp;

	public void SetData(long team, List<PerforMatchBattleAnimationCard> data)
	{
		this.data = data;
		this.panelImage.color = panelColors[team];
		// The cards array needs at least as many entries as data has.
		for (int i = 0; i < data.Count; ++i)
		{
			PerforMatchBattleAnimationCard datum = data[i];
			this.cards[i].SetData(datum);
			this.defaultAtk += datum.DefaultAtk;
			this.defaultHp += datum.DefaultHp;

			this.atk += datum.Atk;
			this.hp += datum.Hp;
		}

		this.SetNumber(this.totalAtk, this.defaultAtk, this.atk, totalAtkEffect);
		this.SetNumber(this.totalHp, this.defaultHp, this.hp, totalHpEffect);

		this.remainingHp.text = this.hp.ToString();

		this.advantageBonus.text = data.Count(c => c.AdvantageBonus != null).ToString();
		this.teamBonus.text = data.Count(c => c.TeamBonus != null).ToString();
		this.audienceBonus.SetActive(data.Any(c => c.AudienceBonus != null));
	}

	/// <summary>
	/// Writes the effected value and colours it NumberUpColor only when it exceeds the default. The
	/// diff text shows the signed difference without a plus sign: default 100 and effected 130
	/// gives "30", and 90 gives "-10".
	/// </summary>
	public void SetNumber(Text target, long defaultValue, long effectedValue, Text diff = null)
	{
		target.text = effectedValue.ToString();
		if (defaultValue < effectedValue)
		{
			target.color = NumberUpColor;
		}

		if (diff != null && defaultValue != effectedValue)
		{
			diff.transform.parent.gameObject.SetActive(true);
			diff.text = (effectedValue - defaultValue).ToString();
		}
	}

	public void UpdateRemainingHp(long afterHp)
	{
		if (this.hp == afterHp)
		{
			this.damage.text = string.Empty;
			this.aura.SetActive(true);
			return;
		}

		this.cards.ForEach(c => c.Shake(this.Shaker));
		// A loss reads negative: hp 500 falling to 320 shows "-180".
		this.damage.text = (afterHp - this.hp).ToString();

		// Cancels a count that is still running so that two coroutines never write remainingHp at
		// once.
		StopAllCoroutines();
		StartCoroutine(UpdateRemainingHp(this.hp, afterHp));
		// The coroutine already received the old hp as an argument, so hp is updated after it
		// starts. By the time the count ends, showResultIcon sees the new value.
		this.hp = afterHp;
		this.aura.SetActive(false);
	}

	IEnumerator UpdateRemainingHp(long from, long to)
	{
		for (float t = 0f; t <= NumberAnimationTime; t += Time.deltaTime)
		{
			// The loop can end before t reaches 0.4, so the exact target is written after it.
			this.remainingHp.text = ((int)Mathf.Lerp(from, to, t / NumberAnimationTime)).ToString();
			yield return null;
		}

		this.remainingHp.text = to.ToString();

		if (to == 0)
		{
			showResultIcon();
			enemy.showResultIcon();

		}

	}

	private void showResultIcon()
	{
		// Any hp above zero shows the win icon. The enemy's call uses the enemy's own hp.
		GameObject targetIcon = this.hp > 0 ? winIcon : loseIcon;
		targetIcon.SetActive(true);
		targetIcon.GetComponent<FrameTween>().StartTween();

	}

}
