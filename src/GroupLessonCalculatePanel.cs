/*
 * Previews what a group lesson would do to the base card. It adds partner exp to the card's exp,
 * finds the resulting level in CardLevelMaster, and shows the new level, HP, attack, exp gauge and
 * sparkle chance. SetBaseCard must run first; until it does, Calculate returns without changing
 * anything. Changed values blink through fade coroutines that loop until the next Calculate stops
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class GroupLessonCalculatePanel : LessonPanelBase {

	private readonly Color FadeBaseColor = new Color32(0x05, 0xED, 0xFF, 0xFF);
	private readonly Color FadeTextColor = new Color32(0x00, 0x79, 0xB2, 0xFF);
	/// <summary>
	/// Indexed by the base card's RarityId when the intimacy bonus is added to a status; index 0
	/// adds nothing.
	/// </summary>
	private readonly float[] IntimateCoefficient = {
		0.0f,
		0.0004f, 0.0004f,
		0.0002f, 0.0002f,
		0.00012f, 0.00012f,
		0.00008f, 0.00008f,
		0.00010f, 0.00010f,
	};

	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Text levelMaxText;
	[SerializeField]
	private Text hpText;
	[SerializeField]
	private Text atkText;
	[SerializeField]
	private Text sparkleText;
	[SerializeField]
	private Transform expGauge;
	[SerializeField]
	private Image expGaugeGrow;
	[SerializeField]
	private RawImage image;

	private NetworkModel.UserCard baseCard;
	private CardMaster master;
	private int level;

	public void SetBaseCard(TaskQueue task, NetworkModel.UserCard baseCard) {
		this.baseCard = baseCard;
		master = baseCard.Master;

		levelMaxText.text = "/" + baseCard.LevelMax;
		levelText.transform.AddLocalPositionX(-levelMaxText.preferredWidth);

		task.EnqueueLoadTexture(master.GetCardFileName(), tex => {
			image.texture = tex;
			image.gameObject.SetActive(true);
		});
	}

	public void Calculate(NetworkModel.UserCard[] partners) {
		if (baseCard == null) return;

		long newExp = baseCard.exp + calculateExp(partners);
		// Picks the highest level for this rarity whose accumulated exp does not exceed newExp.
		// First expects at least one such row.
		var levels = MasterBase<CardLevelMaster>.FindAll(m => m.RarityId == master.RarityId && m.AccumulateExp <= newExp);
		level = levels.OrderBy(m => -m.Level).First().Level;

		if (level >= baseCard.LevelMax) {
			level = (int)baseCard.levelMax;
			expGaugeGrow.transform.SetLocalScaleX(1.0f);
		} else {
			var next = CardLevelMaster.GetByPK(new long[]{ level + 1, master.RarityId });
			// next.AccumulateExp - next.NecessaryExp is the exp at which the current level starts,
			// so the scale is the progress within the level. For example, with AccumulateExp 300,
			// NecessaryExp 100 and newExp 250, the scale is (250 - 200) / 100 = 0.5.
			expGaugeGrow.transform.SetLocalScaleX(((float)(newExp - (next.AccumulateExp - next.NecessaryExp))) / next.NecessaryExp);
		}

		levelText.text = level.ToString();
		hpText.text = calculateStatus(
			(GrowType)master.HpGrowType,
			master.DefaultHp,
			master.MaxHp,
			master.BreakMaxHp);
		atkText.text = calculateStatus(
			(GrowType)master.AttackGrowType,
			master.DefaultAttack,
			master.MaxAttack,
			master.BreakMaxAttack);

		// Stops the blinking left over from an earlier Calculate, because fade never ends by
		// itself.
		StopAllCoroutines();
		StartCoroutine(fade(expGaugeGrow, Color.white, FadeBaseColor));
		if (baseCard.level == level) {
			levelText.color = Color.black;
			hpText.color = Color.black;
			atkText.color = Color.black;
			// With no level change, the base gauge shows the current progress. After a level up it
			// is emptied, so only the growth gauge shows.
			expGauge.SetLocalScaleX(baseCard.GetExpProgress());
		} else {
			StartCoroutine(fade(levelText, FadeBaseColor, FadeTextColor));
			StartCoroutine(fade(hpText, FadeBaseColor, FadeTextColor));
			StartCoroutine(fade(atkText, FadeBaseColor, FadeTextColor));
			expGauge.SetLocalScaleX(0f);
		}

		int prob = calculateSparkleProbability(partners);
		sparkleText.text = prob + "%";
		if (prob != 0) {
			StartCoroutine(fade(sparkleText, FadeBaseColor, FadeTextColor));
		} else {
			sparkleText.color = Color.black;
		}
	}

	private IEnumerator fade(Graphic target, Color start, Color end) {
		// One cycle fades toward end for half a second and back for half a second, and repeats
		// until the coroutine is stopped.
		while (true) {
			for (float i = 0.0f; i < 0.5f; i += Time.deltaTime) {
				target.color = Color.Lerp(start, end, i / 0.5f);
				yield return null;
			}
			for (float i = 0.0f; i < 0.5f; i += Time.deltaTime) {
				target.color = Color.Lerp(end, start, i / 0.5f);
				yield return null;
			}
		}
	}

	private string calculateStatus(GrowType type, int defaultVal, int maxVal, int breakMaxVal) {
		int value = 0;
		// Up to MaxLevel the value follows a curve from defaultVal at level 1 to maxVal at
		// MaxLevel. Beyond MaxLevel it follows a straight line up to breakMaxVal at BreakMaxLevel.
		if (level <= master.MaxLevel) {

			int diff = maxVal - defaultVal;
			float val = (float)(level - 1) / (master.MaxLevel - 1);
			// Example with MaxLevel 41 at level 21: val is 0.5 and curve is sin(pi/2) / 6 ≈ 0.167,
			// so Early uses 0.667 of the range, Late 0.333 and Normal 0.5. The sine is zero at
			// both ends, so the endpoints stay fixed.
			float curve = Mathf.Sin(Mathf.PI * val) / CurveCompensation;

			if (type == GrowType.Early) {
				val += curve;
			} else if (type == GrowType.Late) {
				val -= curve;
			}

			value = (int)(defaultVal + diff * val);
		} else {

			int diff = breakMaxVal - maxVal;
			// In integer math the product is taken before dividing, so the result truncates only
			// once.
			value = maxVal + diff * (level - master.MaxLevel) / (master.BreakMaxLevel - master.MaxLevel);
		}

		// The intimacy bonus scales with intimatePoint and the rarity coefficient, and is
		// truncated to int before it is added.
		value += (int)(value * baseCard.intimatePoint * IntimateCoefficient[master.RarityId]);

		return value.ToString();
	}

	private int calculateSparkleProbability(NetworkModel.UserCard[] partners) {
		if (baseCard == null) return 0;
		int prob = partners.Sum((c) => baseCard.CalculateSparkleProbability(c.Master));
		// Each partner adds its own chance relative to the base card, and the total is capped at
		// 100.
		return Mathf.Min(prob, 100);
	}

	private int calculateExp(NetworkModel.UserCard[] partners) {
		float rateMulti = ProduceCampaignMaster.GetByPK(ProduceCampaignMaster.Type.GroupLesson).EffectRate;
		return (int)(partners.Select((p) => {
			// Example: BasicExp 100, ExpCoefficient 1 and level 5 give 500. The same character
			// raises it to 600, and also the same type to 660. The sum over all partners is then
			// scaled by EffectRate and truncated.
			float exp = p.Master.BasicExp * p.Master.RarityMaster.ExpCoefficient * p.level;
			if (baseCard.Master.CharacterId == p.Master.CharacterId) exp *= SameCharaBonus;
			if (baseCard.Master.CardTypeId == p.Master.CardTypeId)   exp *= SameTypeBonus;
			return exp;
		}).Sum() * rateMulti);
	}

	private enum GrowType {
		Normal = 1,
		Early,
		Late,
	}

	private const float SameCharaBonus = 1.2f;
	private const float SameTypeBonus = 1.1f;

	private const float CurveCompensation = 6f;
	private const float FadeTime = 0.5f;
}
