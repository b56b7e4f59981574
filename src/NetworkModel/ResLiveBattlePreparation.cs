/*
 * Models the reply before a live battle: player and enemy info, plus session, difficulty and
 * music. Cards and teams need setup on the client. Each LiveBattleCard.SetUp queues texture loads
 * and resolves its skills and card type. LiveBattleTeam.SetUp builds the leader skill from the
 * team's first card. CurrentAtk is mutable battle state, reset from atk and shifted by effects.
 */
using UnityEngine;
using Donuts.Leica;
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	public class ResLiveBattlePreparation : BaseResponse
	{
		public static string ApiName = "betalivebattle/preparation";

		[JsonField]
		public LiveBattleUserInfo player { get; private set; }

		[JsonField]
		public LiveBattleUserInfo enemy { get; private set; }

		[JsonField]
		public LiveBattleInfo battleInfo { get; private set; }
	}

	//------------------------------

	public class LiveBattleInfo
	{
		[JsonField]
		public long sessionId { get; private set; }

		[JsonField]
		public long difficulty { get; private set; }

		[JsonField]
		public long musicId { get; private set; }
	}

	//------------------------------

	public class LiveBattleUserInfo
	{
		[JsonField]
		public long baseHp { get; private set; }

		[JsonField]
		public long baseAtk { get; private set; }

		[JsonField]
		public long effectedHp { get; private set; }

		[JsonField]
		public long effectedAtk { get; private set; }

		[JsonField]
		public long typeId { get; private set; }

		[JsonField]
		public string name { get; private set; }

		[JsonField]
		public long level { get; private set; }

		[JsonField]
		public LiveBattleTeam[] teamList { get; private set; }

		[JsonField]
		public float comboRate { get; private set; }

		[JsonField]
		public bool isDefenseUnit { get; private set; }

		[JsonField]
		public LiveBattleSpecialSkillCondition[] specialSkillConditionList { get; private set; }
	}

	//------------------------------

	public class LiveBattleTeam
	{
		[JsonField]
		public LiveBattleCard[] cardList { get; private set; }

		public LiveBattleSkill LeaderSkill { get; private set; }

		/// <summary>
		/// Treats cardList[0] as the leader and takes its leaderSkillId; an empty list throws here.
		/// Member skills pass false where this passes true.
		/// </summary>
		public void SetUp ()
		{
			LeaderSkill = new LiveBattleSkill(cardList[0], cardList[0].leaderSkillId, true);
		}
	}

	//------------------------------

	public class LiveBattleCard
	{
		[JsonField]
		public long cardId { get; private set; }

		[JsonField]
		public long cardTypeId { get; private set; }

		[JsonField]
		public long hp { get; private set; }

		[JsonField]
		public long atk { get; private set; }

		[JsonField]
		public long leaderSkillId { get; private set; }

		[JsonField]
		public long memberSkillId { get; private set; }

		public Texture2D Texture { get; private set; }

		public Texture2D SmallTexture { get; private set; }

		public LiveBattleSkill MemberSkill { get; private set; }

		public SpecialSkillType SpecialSkill { get; private set; }

		public LiveCardType CardType { get; private set; }

		public int CurrentAtk { get; private set; }

		/// <summary>
		/// The textures load when the queue runs, not inside this method, so Texture and
		/// SmallTexture stay null until then.
		/// </summary>
		public void SetUp (TaskQueue task)
		{
			var card = CardMaster.GetByPK(cardId);
			// Example: FacialImageId 42 gives "00042.png", because D5 pads the number to five
			// digits.
			var fileName = card.FacialImageId.ToString("D5") + ".png";
			// The full image first fills both Texture and SmallTexture. Only cards whose
			// CharacterId is 48 queue a separate small image, which replaces SmallTexture.
			task.EnqueueLoadTexture("card_chara_battle_" + fileName, tex => Texture = SmallTexture = tex);

			if (card.CharacterId == 48) {
				task.EnqueueLoadTexture("card_chara_battle_s_" + fileName, tex => SmallTexture = tex);
			}

			MemberSkill = new LiveBattleSkill(this, memberSkillId, false);
			// Rarity below 5 gives AtkUp; rarity 5 and above gives TripleAttack.
			SpecialSkill = card.RarityId < 5 ? SpecialSkillType.AtkUp : SpecialSkillType.TripleAttack;
			CardType = CardTypeMaster.ToLiveCardType(cardTypeId);
		}

		public void ResetAtk ()
		{
			// CurrentAtk is 0 until this runs; ModulateAtk adds to whatever value this sets.
			CurrentAtk = (int)atk;
		}

		/// <summary>
		/// Adds a share of the base atk, not of the current value, so effects add up. Example: with
		/// atk 1000, effects 0.2 and then 0.1 give 1000 + 200 + 100 = 1300. A negative effect
		/// lowers the value.
		/// </summary>
		public void ModulateAtk (float effect)
		{
			CurrentAtk += (int)(atk * effect);
		}
	}

	//------------------------------

	public class LiveBattleSpecialSkillCondition
	{
		[JsonField]
		public long type { get; private set; }

		[JsonField]
		public float param { get; private set; }

		[JsonField]
		public float[] rateList { get; private set; }
	}
}
