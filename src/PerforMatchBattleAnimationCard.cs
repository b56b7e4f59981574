using System.Linq;
using NetworkModel;
using UnityEngine;

/// <summary>
/// One card fighting in a team battle round: its own attack and HP, the bonuses the server applied
/// to its place in the order, and the textures the cut-in shows.
/// </summary>
public class PerforMatchBattleAnimationCard
{
	/// <summary>
	/// Values of TeamBattleTypeEffectBase.teamEffectType: team-type match, personal type advantage
	/// over the opposing card, audience (time-limited score up).
	/// </summary>
	public enum EffectType
	{
		Team = 1,
		Advantage = 2,
		Audience = 3,
	}

	public CardMaster Master { get; private set; }
	public string Name { get { return Master.CardName; } }

	/// <summary>Place in the round's order, from 1.</summary>
	public int Number { get; private set; }

	public long DefaultAtk { get; private set; }
	public long DefaultHp { get; private set; }
	/// <summary>Attack with every bonus added.</summary>
	public long Atk { get; private set; }
	/// <summary>HP with every bonus added.</summary>
	public long Hp { get; private set; }

	/// <summary>Each bonus is null when the card did not get it.</summary>
	public TeamEffectPositionBase TeamBonus { get; private set; }
	public TeamEffectPositionBase AdvantageBonus { get; private set; }
	public TeamEffectPositionBase AudienceBonus { get; private set; }

	public Texture2D StandUpIllust { get; set; }
	public Texture2D NameTexture { get; set; }
	public Texture NameFrame { get; set; }

	public PerforMatchBattleAnimationCard(CardMaster master, long atk, long hp, int number, TeamBattleTypeEffectBase[] effects)
	{
		Master = master;
		Number = number;
		DefaultAtk = atk;
		DefaultHp = hp;

		TeamBonus = findBonus(effects, EffectType.Team);
		AdvantageBonus = findBonus(effects, EffectType.Advantage);
		AudienceBonus = findBonus(effects, EffectType.Audience);

		var bonuses = new[] { TeamBonus, AdvantageBonus, AudienceBonus }.Where(b => b != null).ToList();
		Atk = atk + bonuses.Sum(b => b.effectAtk);
		Hp = hp + bonuses.Sum(b => b.effectHP);
	}

	TeamEffectPositionBase findBonus(TeamBattleTypeEffectBase[] effects, EffectType type)
	{
		if (effects == null)
		{
			return null;
		}
		return effects.Where(e => e.teamEffectType == (long)type && e.positionList != null)
					  .SelectMany(e => e.positionList)
					  .FirstOrDefault(p => p.num == Number);
	}
}
