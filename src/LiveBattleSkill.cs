using System.Linq;
using NetworkModel;

/// <summary>
/// Built from a skill master row; leader skills read the leader table and have no trigger
/// condition, member skills add turn and action triggers.
/// </summary>
public class LiveBattleSkill
{
	public LiveBattleSkill(LiveBattleCard card, long skillId, bool isLeaderSkill)
	{
		Card = card;
	
		// A zero id leaves every effect field at its default, so only Card is set.
		if (skillId == 0)
		{
			return;	
		}
	
		if (isLeaderSkill)
		{
			var skill = SkillLeaderMaster.GetByPK(skillId);
			Name = skill.SkillName;
			Description = skill.Description;
			EffectType = (Type)skill.Effect;
			EffectParam = skill.EffectParam;
			effectRange = (Range)skill.EffectRange;
			// A limit of 0 in the master means unlimited, stored as int.MaxValue so DecrementLimit
			// never reaches zero in practice.
			effectLimit = skill.EffectLimit != 0 ? skill.EffectLimit : int.MaxValue;
		}
		else
		{
			var skill = SkillMemberMaster.GetByPK(skillId);
			Name = skill.SkillName;
			Description = skill.Description;
			EffectType = (Type)skill.Effect;
			EffectParam = skill.EffectParam;
			effectRange = (Range)skill.EffectRange;
			effectLimit = skill.EffectLimit != 0 ? skill.EffectLimit : int.MaxValue;
			triggerTurn = skill.TriggerTurn;
			triggerAction = (Trigger)skill.TriggerAction;
			triggerActionParam = skill.TriggerActionParam;
		}
	}
	
	private Range effectRange;
	private int effectLimit;

	private int triggerTurn;
	private Trigger triggerAction;
	private int triggerActionParam;

	/// <summary> カードのステータス情報 </summary>
	public LiveBattleCard Card { get; private set; }

	/// <summary> スキル名 </summary>
	public string Name { get; private set; }

	/// <summary> 説明 </summary>
	public string Description { get; private set; }

	/// <summary> 効果種類 </summary>
	/// <remarks>
	/// 1:攻撃力上昇
	/// 2:攻撃力減少
	/// 3:HP上昇
	/// 4:HP減少
	/// 5:ダメージ軽減
	/// 6:ダメージ反射
	/// 7:スキルゲージ上昇
	/// 8:スキルゲージ減少
	/// 9:スキルゲージ封印
	/// 10:攻撃力無効
	/// </remarks>
	public Type EffectType { get; private set; }
	
	/// <summary> 効果 </summary>
	public int EffectParam { get; private set; }

	/// <summary> 発動優先度 </summary>
	public Priority SKillPriority
	{
		get
		{
			switch (EffectType)
			{
				case Type.SkillDisable: return Priority.SkillDisable;
				case Type.SkillUp:
				case Type.SkillDown: return Priority.SkillControl;
				case Type.HpUp: return Priority.HpUp;
				case Type.HpDown: return Priority.HpDown;
				default: return Priority.Other;
			}
		}
	}

	/// <summary> スキルが発動可能か </summary>
	public bool CanApply(LiveBattlePlayer player, int turn)
	{
		if (effectLimit <= 0)
		{
			return false;
		}
		// triggerTurn is compared against twice the turn, so a triggerTurn of 4 first passes at
		// turn 2.
		if (turn * 2 < triggerTurn)
		{
			return false;
		}

		switch (triggerAction)
		{
			// Integer form of HP/MaxHP <= param%, avoiding division; e.g. HP 300, MaxHP 1000,
			// param 30 gives 30000 <= 30000, so it fires.
			case Trigger.Hp: return player.HP * 100 <= player.MaxHP * triggerActionParam;
			case Trigger.SameType: return player.GetCardTypeCount(Card.CardType) >= triggerActionParam;
			case Trigger.IsDefense: return player.IsDefenseUnit;
			default: return true;
		}
	}

	/// <summary> 残りスキル使用回数を減らす </summary>
	public void DecrementLimit()
	{
		effectLimit--;
	}

	/// <summary> 攻撃力変更 </summary>
	public void ModulateAttack(LiveBattleCard[] target, float effect)
	{
		// 効果対象がnullのものは除外
		switch (effectRange)
		{
			case Range.Myself:
				Card.ModulateAtk(effect);
				break;
			case Range.Team:
			case Range.All:
				LinqExtension.ForEach(target.Where(t => t != null), t => t.ModulateAtk(effect));
				break;
			default:
				// Maps the type ranges onto LiveCardType starting at 1: Vocalist gives 1, Dancer
				// gives 5, so the two enums must keep the same order.
				var type = (LiveCardType)(1 + (effectRange - Range.Vocalist));
				LinqExtension.ForEach(target.Where(t => t != null && t.CardType == type), t => t.ModulateAtk(effect));
				break;
		}
	}

	/// <summary> 効果優先度 </summary>
	public enum Priority
	{
		/// <summary>
		/// Lower values are applied first; Max counts the real priorities.
		/// </summary>
		SkillDisable = 0,
		SkillControl,
		HpUp,
		HpDown,
		Other,
		Max,
	}

	/// <summary> 効果範囲 </summary>
	public enum Range
	{
		/// <summary> 自分 </summary>
		Myself = 1,
		/// <summary> チーム全体 </summary>
		Team,
		/// <summary> ボーカル </summary>
		Vocalist,
		/// <summary> バラエティ </summary>
		VarietyIdol,
		/// <summary> モデル </summary>
		Model,
		/// <summary> 演技力 </summary>
		Player,
		/// <summary> ダンス </summary>
		Dancer,
		/// <summary> 全体 </summary>
		All,
	}

	/// <summary> 効果種類 </summary>
	public enum Type
	{
		/// <summary> 攻撃力上昇 </summary>
		AttackUp = 1,
		/// <summary> 攻撃力減少 </summary>
		AttackDown,
		/// <summary> HP上昇 </summary>
		HpUp,
		/// <summary> HP減少 </summary>
		HpDown,
		/// <summary> ダメージ軽減 </summary>
		DamageRecover,
		/// <summary> ダメージ反射 </summary>
		DamageReflect,
		/// <summary> スキルゲージ上昇 </summary>
		SkillUp,
		/// <summary> スキルゲージ減少</summary>
		SkillDown,
		/// <summary> スキルゲージ封印 </summary>
		SkillDisable,
		/// <summary> 攻撃力無効 </summary>
		AttackDisable,
	}

	/// <summary> 発動条件タイプ </summary>
	/// <remarks>
	/// 1：自身のHPがTrigerActionParam×1％以下の場合、発動
	/// 2：自身と同じタイプのユニット枚数がTriggerActionParam枚以上場合、発動
	/// </remarks>
	public enum Trigger
	{
		/// <summary> 発動条件なし </summary>
		None,
		/// <summary> HPが指定値％以下 </summary>
		Hp,
		/// <summary> TriggerActionParam枚以上 </summary>
		SameType,
		/// <summary> 防御ユニット </summary>
		IsDefense,
	}
}
