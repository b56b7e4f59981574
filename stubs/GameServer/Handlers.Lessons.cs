// Stand-in for the game server's lesson API (server not available here): group lessons (a base card takes the exp of
// partner cards, which are used up) and special lessons (a base card and its material evolve into another card), by
// the same rules the client previews them with (GroupLessonBase, GroupLessonCalculatePanel, UserCard).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		const int MaxLessonPartners = 30;
		const int CampaignGroupLesson = 1, CampaignSpecialLesson = 2;
		const int RarityGold = 5, RarityGoldPlus = 9, RarityGoldPlusS = 10;
		// Intimacy's share of a stat, by rarity id (as the client's preview reckons it).
		static readonly double[] intimateCoefficient = { 0, 0.0004, 0.0004, 0.0002, 0.0002, 0.00012, 0.00012, 0.00008, 0.00008, 0.0001, 0.0001 };

		partial void addLessons()
		{
			Table["produce/group/result"] = groupLessonResult;
			Table["produce/special/main"] = specialLessonMain;
			Table["produce/special/result"] = specialLessonResult;
		}

		// A master card row, as far as lessons read it.
		class LessonCard
		{
			public long CardId, CharacterId, RarityId, CardTypeId, MaxLevel, BreakMaxLevel, HpGrowType, AttackGrowType;
			public long DefaultHp, MaxHp, BreakMaxHp, DefaultAttack, MaxAttack, BreakMaxAttack, BasicExp, Role, Payback;
			public double ExpCoefficient = 1;
		}

		LessonCard lessonCard(long cardId)
		{
			LessonCard card = null;
			if (server.Master != null) {
				server.Master.query("SELECT c.card_id, character_id, c.rarity_id, card_type_id, max_level, break_max_level, hp_grow_type, attack_grow_type, "
					+ "default_hp, max_hp, break_max_hp, default_attack, max_attack, break_max_attack, basic_exp, role, payback_7thpt, IFNULL(r.exp_coefficient, 1) "
					+ "FROM m_card c LEFT JOIN m_rarity r ON r.rarity_id = c.rarity_id WHERE c.card_id = $id", r => {
					long[] v = Enumerable.Range(0, 17).Select(i => r.IsDBNull(i) ? 0 : r.GetInt64(i)).ToArray();
					card = new LessonCard {
						CardId = v[0], CharacterId = v[1], RarityId = v[2], CardTypeId = v[3], MaxLevel = v[4], BreakMaxLevel = v[5],
						HpGrowType = v[6], AttackGrowType = v[7], DefaultHp = v[8], MaxHp = v[9], BreakMaxHp = v[10], DefaultAttack = v[11],
						MaxAttack = v[12], BreakMaxAttack = v[13], BasicExp = v[14], Role = v[15], Payback = v[16], ExpCoefficient = r.GetDouble(17),
					};
				}, ("$id", cardId));
			}
			if (card == null) {
				throw new ApiError(ApiError.BadRequest, "No master card " + cardId + ".");
			}
			return card;
		}

		// (effect_rate, money_rate) of a produce campaign; 1 and 1 without a row.
		(double Effect, double Money) campaignRates(int id)
		{
			(double, double) rates = (1, 1);
			if (server.Master != null) {
				server.Master.query("SELECT effect_rate, money_rate FROM m_produce_campaign WHERE id = $id", r => rates = (r.GetDouble(0), r.GetDouble(1)), ("$id", id));
			}
			return rates;
		}

		// The highest level of the rarity whose accumulated exp is reached (1 without rows).
		long levelForExp(long rarityId, long exp)
		{
			long level = 1;
			if (server.Master != null) {
				server.Master.query("SELECT MAX(level) FROM m_card_level WHERE delete_flg = 0 AND rarity_id = $rarity AND accumulate_exp <= $exp",
					r => level = r.IsDBNull(0) ? 1 : r.GetInt64(0), ("$rarity", rarityId), ("$exp", exp));
			}
			return level;
		}

		static long levelMaxOf(CardState c, LessonCard m)
		{
			return c.LevelMax != 0 ? c.LevelMax : m.MaxLevel;
		}

		// A stat at a level: along the grow curve up to max_level (2: early, 3: late), then straight on to the break
		// maximum; intimacy adds its share.
		static long statAt(long level, long growType, long atDefault, long atMax, long atBreakMax, LessonCard m, long intimate)
		{
			long value;
			if (level <= m.MaxLevel) {
				double t = m.MaxLevel > 1 ? (double)(level - 1) / (m.MaxLevel - 1) : 1;
				double curve = Math.Sin(Math.PI * t) / 6;
				t += growType == 2 ? curve : growType == 3 ? -curve : 0;
				value = (long)(atDefault + (atMax - atDefault) * t);
			} else {
				value = atMax + (atBreakMax - atMax) * (level - m.MaxLevel) / Math.Max(1, m.BreakMaxLevel - m.MaxLevel);
			}
			return value + (long)(value * intimate * intimateCoefficient[Math.Min(m.RarityId, intimateCoefficient.Length - 1)]);
		}

		// The chance (percent) that a partner raises the base card's level cap by one.
		static long sparkleChance(CardState baseCard, LessonCard b, LessonCard partner)
		{
			long levelMax = levelMaxOf(baseCard, b);
			if (levelMax >= b.BreakMaxLevel) {
				return 0;
			}
			bool mom = partner.Role == 1;
			if (b.CharacterId != partner.CharacterId && !mom) {
				return 0;
			}
			if (mom && b.RarityId <= partner.RarityId) {
				return 100;
			}
			long n = levelMax - b.MaxLevel;
			long x = b.RarityId == RarityGoldPlus || b.RarityId == RarityGoldPlusS ? b.RarityId - 3 : b.RarityId + 1;
			long y = partner.RarityId == RarityGoldPlus || partner.RarityId == RarityGoldPlusS ? partner.RarityId - 3 : partner.RarityId + 1;
			if (n >= y / 2 * 10) {
				return 0;
			}
			return (110 + (y * 10 - x / 2 * 20)) / (Math.Min(n, 10) + 1);
		}

		CardState ownedCard(PlayerState p, long userCardId)
		{
			CardState c = p.Cards.FirstOrDefault(x => x.UserCardId == userCardId);
			if (c == null) {
				throw new ApiError(ApiError.BadRequest, "No card " + userCardId + " of this player.");
			}
			return c;
		}

		// Used-up cards leave the player's box and the units that held them.
		static void useUpCards(PlayerState p, ICollection<long> userCardIds)
		{
			p.Cards.RemoveAll(c => userCardIds.Contains(c.UserCardId));
			foreach (UnitState unit in p.Units) {
				foreach (var slot in unit.Slots.Where(s => userCardIds.Contains(s.Value)).ToList()) {
					unit.Slots[slot.Key] = 0;
				}
			}
		}

		void pay(PlayerState p, long cost)
		{
			if (cost > p.Money) {
				throw new ApiError(ApiError.BadRequest, "Not enough money: " + cost + " needed, " + p.Money + " held.");
			}
			p.Money -= cost;
		}

		JsonNode lessonUserCard(CardState c)
		{
			var o = (JsonObject)userCard(c);
			if (c.LevelMax != 0) {
				o["levelMax"] = c.LevelMax;
			}
			return o;
		}

		// produce/group/result (ResGroupLessonResult): baseUserCardId takes the exp of the cards in useUserCardId[]
		// (1 to 30 of the player's other cards), which are used up; each may raise its level cap by one (a sparkle).
		// Costs (base level * partners + average partner level) * 100 gold; partners pay back their 7th points.
		JsonObject groupLessonResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			CardState baseCard = ownedCard(p, r.GetLong("baseUserCardId"));
			List<long> ids = r.GetLongList("useUserCardId");
			if (ids.Count == 0 || ids.Count > MaxLessonPartners || ids.Distinct().Count() != ids.Count || ids.Contains(baseCard.UserCardId)) {
				throw new ApiError(ApiError.BadRequest, "Choose 1 to " + MaxLessonPartners + " partners other than the base card.");
			}
			List<CardState> partners = ids.Select(id => ownedCard(p, id)).ToList();
			LessonCard b = lessonCard(baseCard.CardId);
			List<LessonCard> partnerMasters = partners.Select(c => lessonCard(c.CardId)).ToList();
			var rates = campaignRates(CampaignGroupLesson);
			long cost = (long)((baseCard.Level * partners.Count + partners.Sum(c => (long)c.Level) / partners.Count) * 100 * rates.Money);
			pay(p, cost);

			double gained = 0;
			for (int i = 0; i < partners.Count; i++) {
				LessonCard m = partnerMasters[i];
				double exp = m.BasicExp * m.ExpCoefficient * partners[i].Level;
				if (m.CharacterId == b.CharacterId) {
					exp *= 1.2;
				}
				if (m.CardTypeId == b.CardTypeId) {
					exp *= 1.1;
				}
				gained += exp;
			}
			long addExp = (long)(gained * rates.Effect);
			long chance = Math.Min(100, partnerMasters.Sum(m => sparkleChance(baseCard, b, m)));
			if (sparkleRandom.Next(100) < chance) {
				baseCard.LevelMax = levelMaxOf(baseCard, b) + 1;
			}

			int beforeLevel = baseCard.Level;
			long beforeExp = baseCard.Exp, beforeHp = baseCard.Hp, beforeAtk = baseCard.Atk;
			baseCard.Exp += addExp;
			baseCard.Level = (int)Math.Max(baseCard.Level, Math.Min(levelForExp(b.RarityId, baseCard.Exp), levelMaxOf(baseCard, b)));
			baseCard.Hp = statAt(baseCard.Level, b.HpGrowType, b.DefaultHp, b.MaxHp, b.BreakMaxHp, b, baseCard.IntimatePoint);
			baseCard.Atk = statAt(baseCard.Level, b.AttackGrowType, b.DefaultAttack, b.MaxAttack, b.BreakMaxAttack, b, baseCard.IntimatePoint);
			p.SeventhPoint += partnerMasters.Sum(m => m.Payback);
			useUpCards(p, ids);

			return new JsonObject {
				["levelUp"] = new JsonObject {
					["upLevel"] = baseCard.Level - beforeLevel, ["beforeLevel"] = beforeLevel,
					["addExp"] = addExp, ["beforeExp"] = beforeExp,
					["addHp"] = baseCard.Hp - beforeHp, ["beforeHp"] = beforeHp,
					["addAtk"] = baseCard.Atk - beforeAtk, ["beforeAtk"] = beforeAtk,
				},
				["userCard"] = lessonUserCard(baseCard),
				["userStatus"] = new JsonObject { ["money"] = p.Money, ["cardNum"] = p.Cards.Count, ["seventhPoint"] = p.SeventhPoint },
			};
		}

		readonly Random sparkleRandom = new Random();

		// The evolution card that base card and material card make (m_evolution), or 0.
		long evolutionOf(long baseCardId, long materialCardId)
		{
			long id = 0;
			if (server.Master != null) {
				server.Master.query("SELECT evolution_card_id FROM m_evolution WHERE delete_flg = 0 AND base_card_id = $base AND material_card_id = $material",
					r => id = r.GetInt64(0), ("$base", baseCardId), ("$material", materialCardId));
			}
			return id;
		}

		// A special lesson costs 1000 gold a rarity step of the card it makes, times the campaign's money rate.
		long specialLessonCost(long resultCardId)
		{
			return (long)(1000 * lessonCard(resultCardId).RarityId * campaignRates(CampaignSpecialLesson).Money);
		}

		// produce/special/main (ResSpecialLessonMain): the cost of making resultCardId, and whether the player would
		// get a card it has not owned before.
		JsonObject specialLessonMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long resultCardId = r.GetLong("resultCardId");
			return new JsonObject {
				["isNew"] = !p.OwnedCardIds.Contains(resultCardId),
				["money"] = specialLessonCost(resultCardId),
			};
		}

		// produce/special/result (ResSpecialLessonResult): baseUserCardId evolves with the material useUserCardId
		// (used up) into the m_evolution card, starting again at level 1; the potential of its group comes with it where the
		// player's other cards don't hold that group (the client adds it to those it has).
		JsonObject specialLessonResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			CardState baseCard = ownedCard(p, r.GetLong("baseUserCardId"));
			CardState material = ownedCard(p, r.GetLong("useUserCardId"));
			long resultCardId = evolutionOf(baseCard.CardId, material.CardId);
			if (material == baseCard || resultCardId == 0) {
				throw new ApiError(ApiError.BadRequest, "Card " + baseCard.CardId + " does not evolve with card " + material.CardId + ".");
			}
			pay(p, specialLessonCost(resultCardId));
			useUpCards(p, new[] { material.UserCardId });
			var stats = cardStats(resultCardId);
			baseCard.CardId = resultCardId;
			baseCard.Level = 1;
			baseCard.Exp = 0;
			baseCard.LevelMax = 0;
			baseCard.Hp = stats.Hp;
			baseCard.Atk = stats.Atk;
			baseCard.New = !p.OwnedCardIds.Contains(resultCardId);
			p.OwnedCardIds.Add(resultCardId);
			JsonArray potential = userCardPotentials(p, new[] { baseCard });
			return new JsonObject {
				["userCard"] = lessonUserCard(baseCard),
				["userCardPotential"] = potential.Count > 0 ? potential[0].DeepClone() : null,
				["userStatus"] = new JsonObject { ["money"] = p.Money, ["cardNum"] = p.Cards.Count },
			};
		}
	}
}
