// Stand-in for the game server's story and battle API (server not available here): the scout map's progress, story
// boss battles fought out turn by turn from the cards' stats, user battles between players, their log, the
// collection sets and their guards, the legend map, the episode list and its releases, built from GameState and the
// master database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// Battle outcome as the game reads winOrLose (BattleResultManager.WinOrLose).
		const int BattleWin = 1, BattleLose = 2, RewardCollectItem = 6;
		// Charisma a story boss battle takes (a user battle takes the cost of the player's main unit, as the client
		// checks it), and what a win gives.
		public const long StoryBattleCost = 5, BattleRewardExp = 30, BattleRewardMoney = 500;

		partial void addStory()
		{
			Table["story/select"] = storySelect;
			Table["story/clear"] = storyClear;
			Table["story/preparation"] = storyPreparation;
			Table["story/result"] = storyResult;
			Table["legend/main"] = legendMain;
			Table["legend/battle/preparation"] = legendPreparation;
			Table["legend/battle/result"] = legendResult;
			Table["stage/battle/history"] = battleHistory;
			Table["stage/battle/select"] = battleSelect;
			Table["stage/battle/result"] = userBattleResult;
			Table["collection/main"] = collectionMain;
			Table["collection/trap"] = collectionTrap;
			Table["episode/main"] = episodeMain;
			Table["scenario/result"] = scenarioResult;
			Table["scenario/release"] = scenarioRelease;
		}

		// Story master rows (id, city, before scenario, after scenario, bg image, battle flag), in id order.
		List<(long Id, long City, long Before, long After, string Bg, bool Battle)> stories()
		{
			var list = new List<(long, long, long, long, string, bool)>();
			if (server.Master != null) {
				foreach (var r in masterRows("SELECT story_id, city_id, before_scenario_id, after_scenario_id, bg_image_name, battle_flg FROM m_story ORDER BY story_id")) {
					list.Add((toLong(r[0]), toLong(r[1]), toLong(r[2]), toLong(r[3]), r[4] as string ?? string.Empty, toLong(r[5]) != 0));
				}
			}
			return list;
		}

		static long toLong(object o)
		{
			return o == null ? 0 : Convert.ToInt64(o, System.Globalization.CultureInfo.InvariantCulture);
		}

		// The story the player may play next: the first story with an id above 0 until one is cleared.
		long nextStory(PlayerState p)
		{
			if (p.NextStoryId == 0) {
				var first = stories().Where(s => s.Id > 0).Select(s => s.Id).DefaultIfEmpty(1).First();
				p.NextStoryId = first;
			}
			return p.NextStoryId;
		}

		// Clearing the story the player is on moves progress to the story after it (past the last: last id + 1).
		void clearStory(PlayerState p, long storyId)
		{
			if (storyId != nextStory(p)) {
				return;
			}
			var later = stories().Where(s => s.Id > storyId).Select(s => s.Id).ToList();
			p.NextStoryId = later.Count > 0 ? later.Min() : storyId + 1;
		}

		(long Id, long City, long Before, long After, string Bg, bool Battle) story(long storyId)
		{
			foreach (var s in stories()) {
				if (s.Id == storyId) {
					return s;
				}
			}
			// A daily story (m_daily_story): a battle with no scenarios.
			foreach (var r in masterRows("SELECT story_id, city_id, bg_image_name FROM m_daily_story WHERE story_id = $id", ("$id", storyId))) {
				return (toLong(r[0]), toLong(r[1]), 0, 0, r[2] as string ?? string.Empty, true);
			}
			throw new ApiError(ApiError.BadRequest, "No story " + storyId + ".");
		}

		// A story the player has not reached yet cannot be played; the daily stories open with the last story.
		void checkReached(PlayerState p, long storyId)
		{
			var ids = stories().Select(s => s.Id).ToList();
			if (ids.Contains(storyId) ? storyId > nextStory(p) : nextStory(p) < ids.DefaultIfEmpty(0).Max()) {
				throw new ApiError(ApiError.BadRequest, "Story " + storyId + " is not open yet.");
			}
		}

		// story/select (ResStorySelect): where the player is on the scout map; the day of week picks daily stories.
		JsonObject storySelect(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			bool hasLegend = server.Master != null && masterRows("SELECT legend_id FROM m_legend WHERE delete_flg = 0").Count > 0;
			return new JsonObject {
				["nextStoryId"] = nextStory(p),
				["hasLegend"] = hasLegend,
				["cutinFlg"] = false,
				["currentDayOfWeek"] = (long)DateTimeOffset.FromUnixTimeSeconds(now).DayOfWeek,
			};
		}

		// story/clear (ResStoryClear): a story without a battle is cleared when its scenario is played.
		JsonObject storyClear(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long storyId = r.GetLong("storyId");
			story(storyId);
			checkReached(p, storyId);
			clearStory(p, storyId);
			return new JsonObject();
		}

		// The boss party of a story: the master cards (not material-only) counted from the story id, three of them.
		List<long> bossCards(long storyId)
		{
			var ids = new List<long>();
			if (server.Master != null) {
				foreach (var row in masterRows("SELECT card_id FROM m_card WHERE delete_flg = 0 AND role = 0 ORDER BY card_id")) {
					ids.Add(toLong(row[0]));
				}
			}
			if (ids.Count == 0) {
				return ids;
			}
			return Enumerable.Range(0, 3).Select(i => ids[(int)((storyId + i) % ids.Count)]).ToList();
		}

		long cardType(long cardId)
		{
			if (server.Master == null) {
				return 0;
			}
			var rows = masterRows("SELECT card_type_id FROM m_card WHERE card_id = $id", ("$id", cardId));
			return rows.Count == 0 ? 0 : toLong(rows[0][0]);
		}

		long cardCost(long cardId)
		{
			var rows = server.Master == null ? null : masterRows("SELECT cost FROM m_card WHERE card_id = $id", ("$id", cardId));
			return rows == null || rows.Count == 0 ? 0 : toLong(rows[0][0]);
		}

		// How far a story's boss has grown: its story id; a daily story's (m_daily_story gives none) the story the player
		// is on, so that the day's boss grows with the player's progress.
		long bossGrowth(PlayerState p, long storyId)
		{
			return stories().Any(s => s.Id == storyId) ? storyId : nextStory(p);
		}

		// story/preparation (ResStoryBossBattlePreparation): the boss party the story's battle is fought against.
		JsonObject storyPreparation(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var s = story(r.GetLong("storyId"));
			checkReached(p, s.Id);
			var boss = bossCards(s.Id);
			long leader = boss.Count > 0 ? boss[0] : 0;
			return new JsonObject {
				["leaderCardId"] = leader,
				["partyName"] = "Rival Unit " + s.Id,
				["partyLevel"] = bossGrowth(p, s.Id) * 5,
				["partyType"] = cardType(leader),
				["bgImageName"] = s.Bg.Length == 0 ? string.Empty : s.Bg + ".jpg",
				["bgmSoundName"] = string.Empty,
			};
		}

		// The cards of the player's main unit: (team, position, user card).
		List<(int Team, int Position, CardState Card)> mainUnitCards(PlayerState p)
		{
			var list = new List<(int, int, CardState)>();
			UnitState unit = p.Units.FirstOrDefault(u => (u.Flags & 1) != 0) ?? p.Units.FirstOrDefault();
			if (unit != null) {
				foreach (var slot in unit.Slots) {
					CardState c = p.Cards.FirstOrDefault(x => x.UserCardId == slot.Value);
					if (c != null) {
						list.Add((slot.Key.Group, slot.Key.Position, c));
					}
				}
			}
			return list;
		}

		// A battle side: its cards in team and place order (team, place 1 to 3, master card id, HP, attack), their HP, the HP
		// its combos and same-type marks add, its type, the combos and marks as the battle sends them, and its skills.
		class BattleSide
		{
			public List<(int Team, int Position, long CardId, long Hp, long Atk)> Cards;
			public long BaseHp, BonusHp, TypeId;
			public JsonArray Combos = new JsonArray(), TypeEffects = new JsonArray();
			// Skills by the side's turn (from 1): skillType (1 leader, 2 member), skill id, place in the turn's team,
			// effect and effect_param of its master row.
			public ILookup<int, (long Type, long Id, long Position, long Effect, long Param)> Skills;
		}

		// The same-type bonus (GroupLessonCalculatePanel.SameTypeBonus, 1.1): a card of its side's type gets 10% more HP.
		long sameTypeHp(long cardId, long hp, long typeId)
		{
			return cardType(cardId) == typeId ? hp / 10 : 0;
		}

		// A side as the battle shows and fights it, from its cards; its type is its first card's. Combos by UnitEdit's rule
		// (UnitComboManagerBase.UpdateData: the cards whose combo_ids hold the combo, card_num_1 to card_num_2 of them;
		// effect 1 adds effect_param_1 % of the unit's HP), the same-type mark (effectType 1) on the cards of its type, the
		// leader's skill (the first card's) on the side's first turn and each card's member skill on its team's
		// trigger_turn-th turn. Positions of combos and marks count through the unit ((team - 1) * 3 + place).
		BattleSide battleSide(IEnumerable<(int Team, int Position, long CardId, long Hp, long Atk)> cards)
		{
			var s = new BattleSide { Cards = cards.OrderBy(c => c.Team).ThenBy(c => c.Position).ToList() };
			s.BaseHp = s.Cards.Sum(c => c.Hp);
			s.TypeId = s.Cards.Count > 0 ? cardType(s.Cards[0].CardId) : 0;
			var combos = s.Cards.SelectMany(c => masterRows("SELECT combo_ids FROM m_card WHERE card_id = $id", ("$id", c.CardId))
				.SelectMany(r => Convert.ToString(r[0]).Split(',')).Where(id => id.Length > 0 && id != "0").Select(id => (Id: long.Parse(id), Card: c))).ToLookup(x => x.Id, x => x.Card);
			foreach (var row in masterRows("SELECT combo_id, effect, effect_param_1, card_num_1, card_num_2 FROM m_combo WHERE delete_flg = 0 ORDER BY combo_id")) {
				var members = combos[toLong(row[0])].ToList();
				if (members.Count > 0 && members.Count >= toLong(row[3]) && members.Count <= toLong(row[4])) {
					long hp = toLong(row[1]) == 1 ? s.BaseHp * toLong(row[2]) / 100 : 0;
					s.BonusHp += hp;
					s.Combos.Add(new JsonObject { ["comboId"] = toLong(row[0]), ["positionList"] = unitPositions(members), ["effectHp"] = hp });
				}
			}
			var sameType = s.Cards.Where(c => sameTypeHp(c.CardId, c.Hp, s.TypeId) > 0).ToList();
			if (sameType.Count > 0) {
				long hp = sameType.Sum(c => sameTypeHp(c.CardId, c.Hp, s.TypeId));
				s.BonusHp += hp;
				s.TypeEffects.Add(new JsonObject { ["effectType"] = 1, ["positionList"] = unitPositions(sameType), ["effectHp"] = hp });
			}
			var teams = s.Cards.Select(c => c.Team).Distinct().ToList();
			var skills = new List<(int Turn, (long, long, long, long, long) Skill)>();
			foreach (var c in s.Cards.Take(1)) {
				foreach (var row in masterRows("SELECT l.leader_skill_id, l.effect, l.effect_param FROM m_card c JOIN m_skill_leader l ON l.leader_skill_id = c.leader_skill_id WHERE c.card_id = $id", ("$id", c.CardId))) {
					skills.Add((1, (1L, toLong(row[0]), c.Position, toLong(row[1]), toLong(row[2]))));
				}
			}
			foreach (var c in s.Cards) {
				foreach (var row in masterRows("SELECT m.member_skill_id, m.effect, m.effect_param, m.trigger_turn FROM m_card c JOIN m_skill_member m ON m.member_skill_id = c.member_skill_id WHERE c.card_id = $id", ("$id", c.CardId))) {
					skills.Add(((int)(toLong(row[3]) - 1) * teams.Count + teams.IndexOf(c.Team) + 1, (2L, toLong(row[0]), c.Position, toLong(row[1]), toLong(row[2]))));
				}
			}
			s.Skills = skills.ToLookup(x => x.Turn, x => x.Skill);
			return s;
		}

		// The player's main unit as a side; the percentages raise each card's HP and attack (the team event's gimmicks).
		BattleSide mainUnitSide(PlayerState p, long hpPercent = 100, long atkPercent = 100)
		{
			return battleSide(mainUnitCards(p).Select(c => (c.Team, c.Position, c.Card.CardId, c.Card.Hp * hpPercent / 100, c.Card.Atk * atkPercent / 100)));
		}

		// A boss party as a side: a card a team, each card's level-1 stats times num / den.
		BattleSide bossSide(List<long> cards, long num, long den)
		{
			return battleSide(cards.Select((id, i) => (i + 1, 1, id, cardStats(id).Hp * num / den, cardStats(id).Atk * num / den)));
		}

		static JsonArray unitPositions(IEnumerable<(int Team, int Position, long CardId, long Hp, long Atk)> cards)
		{
			return new JsonArray(cards.Select(c => (JsonNode)((c.Team - 1) * 3 + c.Position)).ToArray());
		}

		// A unit as the battle shows it: its three teams of three places each (card id 0: an empty place), the cards' HP.
		static JsonObject battleUnit(BattleSide side)
		{
			var teams = new JsonArray();
			for (int team = 1; team <= 3; team++) {
				teams.Add(new JsonObject {
					["no"] = team,
					["cardList"] = new JsonArray(Enumerable.Range(1, 3).Select(pos => (JsonNode)new JsonObject {
						["cardId"] = side.Cards.Where(c => c.Team == team && c.Position == pos).Select(c => c.CardId).FirstOrDefault(),
					}).ToArray()),
				});
			}
			return new JsonObject { ["baseHp"] = side.BaseHp, ["cardTypeId"] = side.TypeId, ["teamList"] = teams };
		}

		// A battle fought out turn by turn: each side starts with its cards' HP and its combos' and marks' HP; the sides
		// strike in turn, team by team, each strike the team's attack, until one side's HP is gone (at most 30 turns; then
		// the side with more HP left wins). A side's skills come on its turns before the strike: effect 1 raises, as the
		// rows say, a leader's the unit's HP and a member's the unit's attack from then on, by effect_param %. Answers the
		// turns and whether the player won.
		static (JsonArray Turns, bool Won) fight(BattleSide player, BattleSide enemy)
		{
			var turns = new JsonArray();
			var sides = new[] { player, enemy };
			long[] hp = { player.BaseHp + player.BonusHp, enemy.BaseHp + enemy.BonusHp }, atkUp = { 0, 0 };
			var atk = sides.Select(s => s.Cards.GroupBy(c => c.Team).Select(g => (Team: g.Key, Atk: g.Sum(c => c.Atk))).DefaultIfEmpty((1, 0)).ToList()).ToArray();
			for (int turn = 1; turn <= 30 && hp[0] > 0 && hp[1] > 0; turn++) {
				// attacker 1: the player, 2: the enemy; the side struck loses the damage.
				int side = (turn - 1) % 2, sideTurn = (turn + 1) / 2;
				int target = 1 - side;
				var team = atk[side][(sideTurn - 1) % atk[side].Count];
				var effects = new JsonArray();
				var activated = new JsonArray();
				foreach (var skill in sides[side].Skills[sideTurn]) {
					effects.Add(new JsonObject { ["skillType"] = skill.Type, ["skillId"] = skill.Id, ["position"] = skill.Position });
					long volume = sides[side].BaseHp * skill.Param / 100;
					if (skill.Effect == 1) {
						hp[side] += skill.Type == 1 ? volume : 0;
						atkUp[side] += skill.Type == 2 ? skill.Param : 0;
					}
					// Battler.ActivatedSkillType's effects (effect_param % of the unit's HP), counted on the HP the client
					// shows them on: a heal (3) raises the attacker's, a damage (4) and a reflect (6) lower it, a heal
					// when damaged (5) raises the side struck's; a weakening (8) moves none.
					if (new long[] { 3, 4, 5, 6, 8 }.Contains(skill.Effect)) {
						volume = skill.Effect == 8 ? 0 : volume;
						hp[skill.Effect == 5 ? target : side] += skill.Effect == 4 || skill.Effect == 6 ? -volume : volume;
						activated.Add(new JsonObject { ["skillType"] = skill.Type, ["skillId"] = skill.Id, ["position"] = skill.Position, ["effect"] = skill.Effect, ["effectVolume"] = volume });
					}
				}
				long damage = Math.Max(1, team.Atk * (100 + atkUp[side]) / 100);
				long before = hp[target];
				hp[target] = Math.Max(0, before - damage);
				turns.Add(new JsonObject {
					["turnNum"] = turn,
					["skillEffectList"] = effects,
					["skillActivatedList"] = activated,
					["attacker"] = side + 1,
					["team"] = team.Team,
					["damage"] = new JsonArray(damage),
					["totalDamage"] = damage,
					["beforeHp"] = before,
					["afterHp"] = hp[target],
				});
				hp[side] = Math.Max(0, hp[side]);
			}
			return (turns, hp[1] <= 0 || (hp[0] > 0 && hp[0] >= hp[1]));
		}

		// Charisma is spent for a battle; without enough the battle is refused.
		void spendStamina(PlayerState p, long cost)
		{
			normalizeStamina(p);
			if (p.Stamina < cost) {
				throw new ApiError(ApiError.BadRequest, "Not enough charisma.");
			}
			if (p.Stamina >= p.MaxStamina) {
				p.StaminaTime = now;
			}
			p.Stamina -= cost;
		}

		// A battle's result block: rewards on a win, level ups from the user level master, the status after it. A user
		// battle's item battled for is not won where the opponent's guard keeps it (guarded).
		JsonObject battleResult(PlayerState p, bool won, long collectionItemId, bool guarded = false)
		{
			int level = p.Level;
			long exp = won ? BattleRewardExp : BattleRewardExp / 3;
			long money = won ? BattleRewardMoney : 0;
			p.Exp += exp;
			p.Money += money;
			if (server.Master != null) {
				p.Level = Math.Max(p.Level, (int)server.Master.LevelOf(p.Exp));
			}
			var rewardItems = new JsonArray();
			if (won && collectionItemId != 0 && !guarded) {
				p.CollectionItems[collectionItemId] = (p.CollectionItems.TryGetValue(collectionItemId, out long held) ? held : 0) + 1;
				rewardItems.Add(new JsonObject { ["rewardType"] = RewardCollectItem, ["rewardId"] = collectionItemId, ["rewardNum"] = 1, ["isSell"] = false });
			}
			return new JsonObject {
				["winOrLose"] = won ? BattleWin : BattleLose,
				["rewardItemList"] = rewardItems,
				["reward"] = new JsonObject { ["rewardExp"] = exp, ["rewardMoney"] = money },
				["levelUpFlg"] = p.Level > level,
				["userStatus"] = new JsonObject {
					["level"] = p.Level, ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina,
					["charismaRecoveryTime"] = p.StaminaTime, ["maxFriendNum"] = p.MaxFriendNum, ["exp"] = p.Exp,
					["money"] = p.Money, ["winNum"] = p.WinNum, ["loseNum"] = p.LoseNum,
				},
				["trapFlg"] = guarded,
				["targetCollectItemId"] = collectionItemId,
				["collectionCompReward"] = null,
			};
		}

		JsonObject battle(string bossName, BattleSide player, BattleSide enemy, JsonArray turns, JsonObject result)
		{
			return new JsonObject {
				["bossName"] = bossName,
				["playerUnit"] = battleUnit(player),
				["enemyUnit"] = battleUnit(enemy),
				["combo"] = new JsonObject { ["playerComboList"] = player.Combos, ["enemyComboList"] = enemy.Combos },
				["cardTypeEffect"] = new JsonObject { ["playerTypeEffectList"] = player.TypeEffects, ["enemyTypeEffectList"] = enemy.TypeEffects },
				["turn"] = turns,
				["result"] = result,
			};
		}

		// story/result (ResStoryBossBattleResult): the story boss battle. A first win clears the story and names the
		// scenario played after it.
		JsonObject storyResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var s = story(r.GetLong("storyId"));
			checkReached(p, s.Id);
			spendStamina(p, StoryBattleCost);
			// The boss grows with the story: each card's stats times (1 + growth / 10).
			var player = mainUnitSide(p);
			var enemy = bossSide(bossCards(s.Id), 10 + bossGrowth(p, s.Id), 10);
			var fought = fight(player, enemy);
			bool firstClear = fought.Won && s.Id == nextStory(p);
			if (fought.Won) {
				clearStory(p, s.Id);
			}
			var result = battleResult(p, fought.Won, 0);
			if (fought.Won) {
				giveStoryRewards(p, s.Id, result["rewardItemList"].AsArray());
			}
			return new JsonObject {
				["scenarioId"] = firstClear ? s.After : 0,
				["battle"] = battle("Rival Unit " + s.Id, player, enemy, fought.Turns, result),
			};
		}

		// A story's rewards (m_story_reward: the rows of the player's type, as the map's story node shows them): each win
		// gives one of each, to the present box, and the result lists them.
		void giveStoryRewards(PlayerState p, long storyId, JsonArray rewardItems)
		{
			foreach (var row in masterRows("SELECT reward_type, reward_id FROM m_story_reward WHERE story_id = $id AND user_type_id = $type ORDER BY story_reward_id",
				("$id", storyId), ("$type", (long)p.TypeId))) {
				state.AddPresent(p, (int)toLong(row[0]), toLong(row[1]), 1, "Story reward");
				rewardItems.Add(new JsonObject { ["rewardType"] = toLong(row[0]), ["rewardId"] = toLong(row[1]), ["rewardNum"] = 1, ["isSell"] = false });
			}
		}

		// Wins over a legend boss; each win raises its level by one.
		public const long LegendNeedWins = 3;

		long legendWins(PlayerState p, long legendId)
		{
			return p.LegendWins.TryGetValue(legendId, out long wins) ? wins : 0;
		}

		// A legend of the master: its boss party (counted from 100 + the legend id) and name.
		(long Id, string Boss, List<long> Cards) legend(long legendId)
		{
			if (server.Master != null) {
				foreach (var row in masterRows("SELECT legend_id, boss_name FROM m_legend WHERE delete_flg = 0 AND legend_id = $id", ("$id", legendId))) {
					return (legendId, row[1] as string ?? string.Empty, bossCards(100 + legendId));
				}
			}
			throw new ApiError(ApiError.BadRequest, "No legend " + legendId + ".");
		}

		// A legend boss: its cards' level-1 stats grown by half for each win over it.
		BattleSide legendSide(PlayerState p, (long Id, string Boss, List<long> Cards) l)
		{
			return bossSide(l.Cards, 2 + legendWins(p, l.Id), 2);
		}

		// legend/main (ResLegendStageMain): the legends of the master with the player's wins over them; a legend
		// beaten once has had its scenario.
		JsonObject legendMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var legends = new JsonArray();
			if (server.Master != null) {
				foreach (var row in masterRows("SELECT legend_id FROM m_legend WHERE delete_flg = 0 ORDER BY legend_id")) {
					var l = legend(toLong(row[0]));
					long wins = legendWins(p, l.Id);
					legends.Add(new JsonObject {
						["legendId"] = l.Id, ["scenarioFlg"] = wins > 0, ["level"] = wins + 1, ["win"] = wins, ["needWins"] = LegendNeedWins,
						["nextReward"] = string.Empty, ["cutinFlg"] = false, ["bgImageName"] = string.Empty,
						["bossId"] = l.Cards.Count > 0 ? l.Cards[0] : 0, ["partyType"] = l.Cards.Count > 0 ? cardType(l.Cards[0]) : 0,
					});
				}
			}
			bool hasDaily = nextStory(p) >= stories().Select(s => s.Id).DefaultIfEmpty(0).Max();
			return new JsonObject { ["userLegendList"] = legends, ["hasDaily"] = hasDaily };
		}

		// legend/battle/preparation (ResLegendBattlePreparation): the legend boss as it stands for this player.
		JsonObject legendPreparation(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeStamina(p);
			var l = legend(r.GetLong("legendId"));
			long wins = legendWins(p, l.Id);
			long leader = l.Cards.Count > 0 ? l.Cards[0] : 0;
			return new JsonObject {
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
				["legendBoss"] = new JsonObject {
					["legendId"] = l.Id, ["bossId"] = leader, ["partyName"] = l.Boss, ["partyType"] = cardType(leader),
					["level"] = wins + 1, ["win"] = wins, ["hp"] = legendSide(p, l).BaseHp, ["bgImageName"] = string.Empty, ["bgmSoundName"] = string.Empty,
				},
			};
		}

		// legend/battle/result (ResLegendBattleResult): the battle against a legend boss; a win counts towards it.
		JsonObject legendResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var l = legend(r.GetLong("legendId"));
			spendStamina(p, StoryBattleCost);
			var player = mainUnitSide(p);
			var enemy = legendSide(p, l);
			var fought = fight(player, enemy);
			if (fought.Won) {
				p.LegendWins[l.Id] = legendWins(p, l.Id) + 1;
			}
			return new JsonObject { ["battle"] = battle(l.Boss, player, enemy, fought.Turns, battleResult(p, fought.Won, 0)) };
		}

		// stage/battle/history (ResBattleHistory): the player's user battles, newest first.
		JsonObject battleHistory(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var list = new JsonArray();
			foreach (var b in p.BattleLog) {
				PlayerState enemy = opponent(b.EnemyId);
				list.Add(new JsonObject {
					["userId"] = b.EnemyId,
					["userName"] = enemy == null ? string.Empty : enemy.Name,
					["battleDate"] = DateTimeOffset.FromUnixTimeSeconds(b.Time).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
					["profileCardId"] = enemy == null ? 0 : enemy.ProfileCardId,
					["winOrLose"] = b.Won ? BattleWin : BattleLose,
					["collectionItemId"] = b.CollectionItemId,
					["money"] = b.Money,
					["battleType"] = b.BattleType,
					["trapFlg"] = b.Guarded,
				});
			}
			return new JsonObject { ["historyList"] = list };
		}

		// The computer opponents: ids from 1,000,000 up, each with the master's starter cards in the first unit, as many
		// as its place (the first fields one, a new player's match).
		List<PlayerState> rivals()
		{
			if (state.Rivals.Count == 0) {
				var cards = starterCards();
				for (int i = 0; i < state.RivalCount; i++) {
					var rival = new PlayerState { Id = 1000000 + i, Name = "Rival " + (char)('A' + i), Level = 1 + i * 2, SetupComplete = true };
					var unit = new UnitState { Id = rival.Id, Name = "UNIT-01", Flags = 1 };
					// Each rival fields the cards from its own offset, so the three differ.
					for (int c = 0; c < Math.Min(cards.Count, i + 1); c++) {
						unit.Slots[(1, c + 1)] = state.AddCard(rival, cards[(c + i) % cards.Count], cardStats(cards[(c + i) % cards.Count])).UserCardId;
					}
					rival.ProfileCardId = rival.Cards.Count > 0 ? rival.Cards[0].CardId : 0;
					rival.Units.Add(unit);
					state.Rivals.Add(rival);
				}
			}
			return state.Rivals;
		}

		PlayerState opponent(long id)
		{
			return state.Find(id) ?? rivals().FirstOrDefault(x => x.Id == id);
		}

		// stage/battle/select (ResUserBattleSelectPlayer): the other players who hold the item battled for (what a win
		// takes from them) and the computer opponents to battle, and the item.
		JsonObject battleSelect(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeStamina(p);
			long itemId = r.GetLong("collectionItemId");
			var enemies = new JsonArray();
			var holders = state.Players.Where(x => x.Id != p.Id && x.SetupComplete && x.CollectionItems.TryGetValue(itemId, out long held) && held > 0);
			foreach (PlayerState e in holders.Concat(rivals())) {
				enemies.Add(new JsonObject {
					["userId"] = e.Id, ["userName"] = e.Name, ["level"] = e.Level, ["userTypeId"] = e.TypeId, ["friendNum"] = 0,
					["maxFriendNum"] = e.MaxFriendNum, ["winNum"] = e.WinNum, ["loseNum"] = e.LoseNum, ["profileCardId"] = e.ProfileCardId,
				});
			}
			return new JsonObject {
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
				["targetCollection"] = new JsonObject { ["collectionItemId"] = itemId, ["retentionNum"] = p.CollectionItems.TryGetValue(itemId, out long n) ? n : 0 },
				["enemyList"] = enemies,
			};
		}

		// stage/battle/result (ResUserBattleResult): a battle against another player's main unit; a win takes one of
		// the item battled for. Both players' records and logs are kept.
		JsonObject userBattleResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			PlayerState enemy = opponent(r.GetLong("enemyId"));
			if (enemy == null || enemy.Id == p.Id) {
				throw new ApiError(ApiError.BadRequest, "No such opponent.");
			}
			long itemId = r.GetLong("collectionItemId");
			var player = mainUnitSide(p);
			spendStamina(p, player.Cards.Sum(c => cardCost(c.CardId)));
			var rival = mainUnitSide(enemy);
			var fought = fight(player, rival);
			if (fought.Won) {
				p.WinNum++;
				enemy.LoseNum++;
			} else {
				p.LoseNum++;
				enemy.WinNum++;
			}
			// A guard the opponent set on the item keeps it from a win, and is used up; else a win takes the opponent's one.
			// A player who holds none (taken by another since the select listed it) gives none; a computer rival gives one.
			long guards = enemy.CollectionGuards.TryGetValue(itemId, out long g) ? g : 0;
			bool guarded = fought.Won && itemId != 0 && guards > 0;
			bool taken = fought.Won && itemId != 0 && !guarded && enemy.CollectionItems.TryGetValue(itemId, out long held) && held > 0;
			long wonItemId = fought.Won && !guarded && !taken && state.Find(enemy.Id) != null ? 0 : itemId;
			if (guarded) {
				enemy.CollectionGuards[itemId] = guards - 1;
			}
			if (taken) {
				enemy.CollectionItems[itemId]--;
			}
			var result = battleResult(p, fought.Won, wonItemId, guarded);
			p.BattleLog.Insert(0, new BattleLogState { EnemyId = enemy.Id, Won = fought.Won, Time = now, CollectionItemId = fought.Won ? wonItemId : 0, Money = fought.Won ? BattleRewardMoney : 0, Guarded = guarded });
			enemy.BattleLog.Insert(0, new BattleLogState { EnemyId = p.Id, Won = !fought.Won, Time = now, BattleType = 2, CollectionItemId = guarded || taken ? itemId : 0, Guarded = guarded });
			return new JsonObject {
				["enemyUserStatus"] = new JsonObject { ["userId"] = enemy.Id },
				["battle"] = battle(enemy.Name, player, rival, fought.Turns, result),
			};
		}

		// collection/main (ResCollection): each collection set of the master with the player's items of it; a set
		// counts as completed as many times as the player holds every item of it.
		JsonObject collectionMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var sets = new JsonArray();
			if (server.Master != null) {
				foreach (var set in masterRows("SELECT collection_set_id FROM m_collection_set WHERE delete_flg = 0 ORDER BY collection_set_id")) {
					long setId = toLong(set[0]);
					var items = masterRows("SELECT collection_item_id FROM m_collection_item WHERE delete_flg = 0 AND collection_set_id = $id ORDER BY collection_item_id", ("$id", setId))
						.Select(i => toLong(i[0])).ToList();
					var held = items.Select(id => p.CollectionItems.TryGetValue(id, out long n) ? n : 0).ToList();
					sets.Add(new JsonObject {
						["collectionSetId"] = setId,
						["completeCount"] = held.Count == 0 ? 0 : held.Min(),
						["userCollectionItemList"] = new JsonArray(items.Select((id, i) => (JsonNode)new JsonObject {
							["collectionItemId"] = id, ["retentionNum"] = held[i], ["trapNum"] = p.CollectionGuards.TryGetValue(id, out long guards) ? guards : 0,
						}).ToArray()),
					});
				}
			}
			return new JsonObject { ["userCollectionSetList"] = sets };
		}

		// The item a collection guard is (CollectItemInfo.CollectGuardItemId).
		public const long CollectGuardItemId = 5;

		// collection/trap (ResCollectionTrap): sets useNum collection guards, spent from the items, on a collection item
		// the player holds, up to MaxTrapSetNum (m_key_value) on it.
		JsonObject collectionTrap(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long itemId = r.GetLong("collectionItemId"), useNum = r.GetLong("useNum");
			long set = p.CollectionGuards.TryGetValue(itemId, out long g) ? g : 0;
			ItemState guards = p.Items.FirstOrDefault(i => i.ItemId == CollectGuardItemId);
			var max = masterRows("SELECT value FROM m_key_value WHERE key = $key", ("$key", "MaxTrapSetNum"));
			if (!p.CollectionItems.TryGetValue(itemId, out long held) || held == 0) {
				throw new ApiError(ApiError.BadRequest, "Collection item " + itemId + " is not held.");
			}
			if (useNum < 1 || guards == null || guards.Num < useNum) {
				throw new ApiError(ApiError.BadRequest, "Not enough collection guards.");
			}
			if (max.Count > 0 && set + useNum > toLong(max[0][0])) {
				throw new ApiError(ApiError.BadRequest, "No room for more guards on collection item " + itemId + ".");
			}
			guards.Num -= useNum;
			p.CollectionGuards[itemId] = set + useNum;
			return new JsonObject();
		}

		// The episode layer file the episode top reads (resources/episode_layer.json: the game adds ".json").
		public const string EpisodeLayerFile = "episode_layer";

		// The scenarios of the stories reached, in story order.
		List<long> reachedScenarios(PlayerState p)
		{
			long next = nextStory(p);
			var open = new List<long>();
			foreach (var s in stories().Where(s => s.Id < next)) {
				open.AddRange(new[] { s.Before, s.After }.Where(id => id != 0));
			}
			return open;
		}

		// episode/main (ResEpisodeMain): the scenarios open to the player (those of the stories reached and those
		// released), the newest reached and each released one marked new until it is read (scenario/result), and the
		// friend points that release episodes.
		JsonObject episodeMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var open = reachedScenarios(p);
			var newIds = open.Count > 0 && !p.ReadScenarios.Contains(open.Last()) ? new List<long> { open.Last() } : new List<long>();
			newIds.AddRange(p.ReleasedScenarios.Where(id => !p.ReadScenarios.Contains(id) && !newIds.Contains(id)).ToList());
			open.AddRange(p.ReleasedScenarios);
			return new JsonObject {
				["jsonFileName"] = EpisodeLayerFile,
				["episodeInfo"] = new JsonObject {
					["openIds"] = new JsonArray(open.Except(newIds).Distinct().Select(id => (JsonNode)id).ToArray()),
					["newIds"] = new JsonArray(newIds.Select(id => (JsonNode)id).ToArray()),
				},
				["userStatus"] = new JsonObject { ["friendPoint"] = p.FriendPoint },
				["webViewUrl"] = string.Empty,
			};
		}

		// scenario/result (ResScenarioResult): the episode list marks a new scenario read as it plays it.
		JsonObject scenarioResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			p.ReadScenarios.Add(r.GetLong("scenarioId"));
			return new JsonObject();
		}

		// How m_scenario_release prices a release (ScenarioReleaseMaster.ReleaseType): items, friend points; the other
		// kinds (the story, a legend boss, an event...) open by play only.
		const long ReleaseByItem = 1, ReleaseByFriendPoint = 2;

		// scenario/release (ResScenarioRelease): a locked episode released ahead of the story at the price of its first
		// m_scenario_release row (content_id: the item; num: how many, or the friend points), answering what is left.
		JsonObject scenarioRelease(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long scenarioId = r.GetLong("scenarioId");
			var rows = masterRows("SELECT type, content_id, num FROM m_scenario_release WHERE scenario_id = $id ORDER BY id", ("$id", scenarioId));
			if (rows.Count == 0 || reachedScenarios(p).Contains(scenarioId) || p.ReleasedScenarios.Contains(scenarioId)) {
				throw new ApiError(ApiError.BadRequest, "Episode " + scenarioId + " is open or has no release.");
			}
			long type = toLong(rows[0][0]), contentId = toLong(rows[0][1]), num = toLong(rows[0][2]);
			var res = new JsonObject();
			if (type == ReleaseByItem) {
				ItemState item = p.Items.FirstOrDefault(i => i.ItemId == contentId);
				if (item == null || item.Num < num) {
					throw new ApiError(ApiError.BadRequest, "Not enough of item " + contentId + ".");
				}
				item.Num -= num;
				res["userItem"] = userItem(item);
			} else if (type == ReleaseByFriendPoint) {
				if (p.FriendPoint < num) {
					throw new ApiError(ApiError.BadRequest, "Not enough friend points.");
				}
				p.FriendPoint -= num;
				res["userStatus"] = new JsonObject { ["friendPoint"] = p.FriendPoint };
			} else {
				throw new ApiError(ApiError.BadRequest, "Episode " + scenarioId + " opens by play.");
			}
			p.ReleasedScenarios.Add(scenarioId);
			return res;
		}
	}
}
