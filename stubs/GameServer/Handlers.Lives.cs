// Stand-in for the game server's live API handlers (server not available here): song select (live/main), guests
// (live/guest), the unit screen (live/unit), a live's start (live/start: stamina spent, the unit's members and their
// appeal) and its result (live/result: the score kept, rewards given, achievements ranked), a continue once the HP
// runs out (live/continue), the panic tunes a chart may be played with, the lives held (exlive/select), the
// multi-panic and card-limited lives' tops, the next-number live event's top (nnlive/top), roulette, try items and
// synchro extension, and the live battle (betalivebattle/*, with the main unit's change, unit/main), with the event
// points that their lives and battles earn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		partial void addLives()
		{
			Table["live/main"] = r => liveMain(r, c => c != MultiPanicCategory && c != CardLimitedCategory);
			Table["live/guest"] = liveGuest;
			Table["live/unit"] = liveUnit;
			Table["live/start"] = liveStart;
			Table["live/result"] = liveResult;
			Table["live/continue"] = liveContinue;
			// The multi-panic and card-limited lives: their own charts, then as a live.
			Table["exlive/panic/main"] = r => liveMain(r, c => c == MultiPanicCategory);
			Table["exlive/limit/main"] = r => liveMain(r, c => c == CardLimitedCategory);
			foreach (string live in new[] { "exlive/panic/", "exlive/limit/" }) {
				Table[live + "guest"] = liveGuest;
				Table[live + "unit"] = liveUnit;
				Table[live + "start"] = liveStart;
				Table[live + "result"] = liveResult;
			}
			Table["exlive/panic/top"] = multiPanicTop;
			Table["exlive/limit/top"] = cardLimitedTop;
			Table["exlive/select"] = liveSelect;
			Table["nnlive/top"] = nextNumberLiveTop;
			Table["nnlive/roulette"] = nextNumberRoulette;
			Table["nnlive/rouletteselect"] = nextNumberRouletteSelect;
			Table["nnlive/start"] = liveStart;
			Table["nnlive/result"] = liveResult;
			Table["nnlive/item"] = nextNumberItem;
			Table["nnlive/extend"] = nextNumberExtend;
			Table["betalivebattle/top"] = liveBattleTop;
			Table["betalivebattle/preparation"] = liveBattlePreparation;
			Table["betalivebattle/result"] = liveBattleResult;
			Table["unit/main"] = mainUnitChange;
		}

		// Live battles a player may begin a server day (unix time / 86400).
		const long LiveBattlesADay = 5;

		long liveBattlesLeft(PlayerState p)
		{
			if (p.LiveBattleDay != now / 86400) {
				p.LiveBattleDay = now / 86400;
				p.LiveBattlePlays = 0;
			}
			return Math.Max(0, LiveBattlesADay - p.LiveBattlePlays);
		}

		// A player's main unit (flag 1), which live battles take; else its first.
		static UnitState mainUnit(PlayerState p)
		{
			return p.Units.FirstOrDefault(u => (u.Flags & 1) != 0) ?? p.Units.First();
		}

		// unit/main (ResMainUnitChange): the unit userUnitId becomes the main unit, which the other units leave.
		JsonObject mainUnitChange(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			UnitState unit = p.Units.FirstOrDefault(u => u.Id == r.GetLong("userUnitId"));
			if (unit == null) {
				throw new ApiError(ApiError.BadRequest, "No such unit.");
			}
			foreach (UnitState other in p.Units) {
				other.Flags &= ~1;
			}
			unit.Flags |= 1;
			return new JsonObject();
		}

		// betalivebattle/result (ResLiveBattleResult): keeps the battle's outcome and judgements; a win gives 100 money and 10
		// experience, a draw or a loss 5 experience; its event points (100 for a win, 50 a draw, 20 a loss, and one a
		// Perfect, times the difficulty) are added to the player's total, and the rewards of the borders they cross given.
		JsonObject liveBattleResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			LivePlayState battle = p.Lives.FirstOrDefault(l => l.PlayId == r.GetLong("sessionId"));
			if (battle == null || battle.Finished) {
				throw new ApiError(ApiError.BadRequest, "No battle " + r.GetLong("sessionId") + " in play.");
			}
			battle.Finished = true;
			battle.Result = r.GetLong("result");
			battle.MaxCombo = r.GetLong("maxCombo");
			// Each judgement's count, summed over the note kinds the client counts them by ("0,2,1,...").
			battle.Judges = new[] { "perfectCount", "badCount", "missCount", "autoPerfectCount" }
				.Select(k => r.Get(k, string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Sum(long.Parse)).ToList();
			long money = battle.Result == 1 ? 100 : 0, exp = battle.Result == 1 ? 10 : 5;
			long points = ((battle.Result == 1 ? 100 : battle.Result == 3 ? 50 : 20) + battle.Judges[0] + battle.Judges[3]) * battle.Rate;
			p.Money += money;
			var rewards = giveEventRewards(p, moneyRewards(p.LiveBattleEventPoint + points), p.LiveBattleEventPoint, "Live battle event");
			p.LiveBattleEventPoint += points;
			bool levelUp = gainLiveExp(p, exp);
			return new JsonObject {
				["liveBattleEventResult"] = new JsonObject { ["userEventPoint"] = p.LiveBattleEventPoint, ["getUserEventPoint"] = points },
				["rewardEventAchieveList"] = rewards,
				["getExp"] = exp,
				["levelUpFlg"] = levelUp,
				["getMoney"] = money,
				["userStatus"] = new JsonObject { ["level"] = p.Level, ["exp"] = p.Exp, ["money"] = p.Money, ["friendPoint"] = p.FriendPoint },
			};
		}

		// betalivebattle/top (ResLiveBattleTop): the player's standing: the event points of its live battles, the battles
		// left today and the next reward; the event's pages (rewards, tutorial).
		JsonObject liveBattleTop(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			JsonObject res = ModelCatalog.Fill(ModelCatalog.Find("betalivebattle/top"));
			res["rewardUrl"] = server.Url + "/event/reward";
			res["tutorialUrl"] = server.Url + "/event/tutorial";
			res["liveBattleUserStatus"]["numEventPoint"] = p.LiveBattleEventPoint;
			res["liveBattleUserStatus"]["playableCount"] = liveBattlesLeft(p);
			res["liveBattleUserStatus"]["nextReward"] = nextReward(p.LiveBattleEventPoint);
			return res;
		}

		// betalivebattle/preparation (ResLiveBattlePreparation): one of the day's battles, at the chosen difficulty, between
		// the player's main unit (refused while it holds no card) and another player's, a guest user's or a computer
		// player's, both by the difficulty: the master's battle charts from the slowest up, spread over the four
		// difficulties, and the rivals from the weakest main unit up, easy the first and each difficulty the next; hp and
		// attack are the cards' sums.
		JsonObject liveBattlePreparation(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			if (mainUnit(p).Slots.Values.All(id => id == 0)) {
				throw new ApiError(ApiError.BadRequest, "The main unit holds no card.");
			}
			if (liveBattlesLeft(p) == 0) {
				throw new ApiError(ApiError.BadRequest, "No live battles left today.");
			}
			p.LiveBattlePlays++;
			long difficulty = Math.Min(4, Math.Max(1, r.GetLong("difficulty")));
			long musicId = 0;
			if (server.Master != null) {
				var charts = server.Master.Rows("SELECT id FROM m_gearbattle_chart WHERE rate != 0 ORDER BY bpm, id").Select(row => Convert.ToInt64(row[0])).ToList();
				musicId = charts.Count == 0 ? 0 : charts[(int)(difficulty - 1) * charts.Count / 4];
			}
			var session = new LivePlayState { PlayId = state.NewPlayId(), Rate = difficulty };
			p.Lives.Add(session);
			var enemies = state.Players.Where(x => x.Id != p.Id && x.SetupComplete).Concat(state.GuestUsers).Concat(rivals())
				.OrderBy(x => x.Cards.Where(c => x.Units.Count > 0 && mainUnit(x).Slots.ContainsValue(c.UserCardId)).Sum(c => c.Hp + c.Atk)).ToList();
			PlayerState enemy = enemies[Math.Min((int)difficulty, enemies.Count) - 1];
			return new JsonObject {
				["player"] = battleUser(p),
				["enemy"] = battleUser(enemy),
				["battleInfo"] = new JsonObject { ["sessionId"] = session.PlayId, ["difficulty"] = difficulty, ["musicId"] = musicId },
			};
		}

		JsonObject battleUser(PlayerState p)
		{
			UnitState unit = mainUnit(p);
			var teams = new JsonArray();
			long hp = 0, atk = 0;
			for (int group = 1; group <= 3; group++) {
				var cards = new JsonArray();
				for (int pos = 1; pos <= 3; pos++) {
					// An empty place stands as card 0.
					CardState card = p.Cards.FirstOrDefault(c => c.UserCardId == unit.Slots.GetValueOrDefault((group, pos))) ?? new CardState();
					cards.Add(new JsonObject { ["cardId"] = card.CardId, ["cardTypeId"] = 0, ["hp"] = card.Hp, ["atk"] = card.Atk, ["leaderSkillId"] = 0, ["memberSkillId"] = 0 });
					hp += card.Hp;
					atk += card.Atk;
				}
				if (cards.Any(c => (long)c["cardId"] != 0)) {
					teams.Add(new JsonObject { ["cardList"] = cards });
				}
			}
			return new JsonObject {
				["baseHp"] = hp, ["baseAtk"] = atk, ["effectedHp"] = hp, ["effectedAtk"] = atk, ["typeId"] = p.TypeId, ["name"] = p.Name,
				["level"] = p.Level, ["teamList"] = teams, ["comboRate"] = 1.0, ["isDefenseUnit"] = false, ["specialSkillConditionList"] = new JsonArray(),
			};
		}

		// The next-number live event's charts (the game's ChartCategory): Macaroon (a panic tune drawn by the roulette,
		// paid in event CP) and the new song (paid in live points).
		const long MacaroonCategory = 6, NewSongCategory = 7;
		const long NextNumberCpMax = 5, NextNumberCpRecoverySecond = 1800;
		// The synchro gauge: a live fills it by 20 times the rate it was paid at; full (100), max mode starts for half an
		// hour, in which a live earns twice the event and live points and deals twice the damage (the gauge stands).
		const long SynchroGaugeMax = 100, SynchroGaugePerRate = 20, MaxModeSecond = 1800, MaxModeRate = 2;
		// The live points that the event's first top gives (the new song's pay).
		const long WelcomeLivePoints = 2;
		static readonly Random rouletteRandom = new Random();

		// The event as its answers carry it: held from a day ago for a week (eventStatus 1), its CP recovery, the rates a
		// live may be played at (CP, live points) and the name of its live points.
		JsonObject nextNumberInfo()
		{
			JsonObject info = ModelCatalog.Fill(typeof(NetworkModel.EventInfoForNextNumberLive));
			info["eventStatus"] = 1;
			info["startTime"] = now - 86400;
			info["endTime"] = now + 6 * 86400;
			info["message"] = "Next number live is on.";
			info["eventItemName"] = "Live Point";
			info["livePointName"] = "Live Point";
			info["eventCpRecoverySecond"] = NextNumberCpRecoverySecond;
			info["eventCpConsumeRateList"] = new JsonArray(1, 2, 3);
			info["livePointConsumeRateList"] = new JsonArray(1, 2);
			return info;
		}

		// The player's standing in the event: its CP, live points, event points (with the next reward), its ranking
		// among the server's players by them (0, unranked, before its first points), its synchro gauge and max mode
		// with the rates they give.
		JsonObject nextNumberStatus(PlayerState p)
		{
			normalizeNextNumber(p);
			long rate = p.MaxModeEndTime != 0 ? MaxModeRate : 1;
			JsonObject status = ModelCatalog.Fill(typeof(NetworkModel.UserEventStatusForNextNumberLive));
			status["eventCp"] = new JsonObject { ["currentNum"] = p.NextNumberCp, ["maxNum"] = NextNumberCpMax, ["recoveryTime"] = p.NextNumberCpTime };
			status["numLivePoint"] = p.LivePoint;
			status["numEventPoint"] = p.NextNumberEventPoint;
			status["numEventRanking"] = nextNumberRanking(p);
			status["nextReward"] = nextReward(p.NextNumberEventPoint);
			status["synchroGaugeRate"] = p.SynchroGauge;
			status["isMaxMode"] = p.MaxModeEndTime != 0;
			status["maxModeEndTime"] = p.MaxModeEndTime;
			status["damageRate"] = (double)rate;
			status["livePointGetRate"] = rate;
			status["eventPointGetRate"] = rate;
			return status;
		}

		// The event's CP now: one back each recovery second since NextNumberCpTime, up to the maximum (as stamina); a
		// max mode whose time is over ends with the gauge emptied.
		void normalizeNextNumber(PlayerState p)
		{
			long t = now;
			long gained = Math.Min(Math.Max(0, NextNumberCpMax - p.NextNumberCp), Math.Max(0, t - p.NextNumberCpTime) / NextNumberCpRecoverySecond);
			p.NextNumberCp += gained;
			p.NextNumberCpTime = p.NextNumberCp >= NextNumberCpMax ? t : p.NextNumberCpTime + gained * NextNumberCpRecoverySecond;
			if (p.MaxModeEndTime != 0 && p.MaxModeEndTime <= t) {
				p.MaxModeEndTime = 0;
				p.SynchroGauge = 0;
			}
		}

		// nnlive/item (ResNextNumberLiveItem): uses one held try item (m_item: an event item of the TryPoint effect type):
		// restores its effect in percent of the maximum CP, up to it.
		JsonObject nextNumberItem(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var (item, effect) = heldEventItem(p, r.GetLong("itemId"), ItemEffectType.TryPoint);
			item.Num--;
			normalizeNextNumber(p);
			p.NextNumberCp = Math.Min(NextNumberCpMax, p.NextNumberCp + NextNumberCpMax * effect / 100);
			return new JsonObject { ["userEventStatus"] = nextNumberStatus(p), ["userItem"] = userItem(item) };
		}

		// nnlive/extend (ResNextNumberSynchroExtend): in max mode, extends it by its time for the master's price in coins
		// (m_key_value NnliveExtendPrice; free coins first) and empties the gauge; after it, spends nothing and answers
		// max mode over.
		JsonObject nextNumberExtend(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeNextNumber(p);
			if (p.MaxModeEndTime != 0) {
				long price = masterRows("SELECT value FROM m_key_value WHERE key = $key", ("$key", ServerConstKey.NnliveExtendPrice.ToString())).Select(x => toLong(x[0])).FirstOrDefault();
				spendCoins(p, price);
				p.MaxModeEndTime += MaxModeSecond;
				p.SynchroGauge = 0;
			}
			return new JsonObject { ["userEventStatus"] = nextNumberStatus(p), ["userStatus"] = new JsonObject { ["coin"] = p.Coins, ["coinDetail"] = coinDetail(p) } };
		}

		long nextNumberRanking(PlayerState p)
		{
			return p.NextNumberEventPoint == 0 ? 0 : 1 + state.Players.Count(x => x.NextNumberEventPoint > p.NextNumberEventPoint);
		}

		// nnlive/roulette (ResNextNumberRoulette): the panic tunes the roulette draws from (the master's).
		JsonObject nextNumberRoulette(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject { ["effectList"] = new JsonArray(panicTunes().Select(t => (JsonNode)t.Id).ToArray()), ["eventInfo"] = nextNumberInfo(), ["userEventStatus"] = nextNumberStatus(p) };
		}

		// The panic tunes of the master (not the no-tune row, type 0, which the normal lives offer): id, name.
		List<(long Id, string Name)> panicTunes()
		{
			return server.Master == null ? new List<(long, string)>()
				: server.Master.Rows("SELECT panic_id, name FROM m_nnlive_panic WHERE delete_flg = 0 AND panic_type != 0 ORDER BY panic_id").Select(row => (Convert.ToInt64(row[0]), Convert.ToString(row[1]))).ToList();
		}

		// nnlive/rouletteselect (ResNextNumberRouletteSelect): spends the event chart's cost times the chosen rate (event
		// CP for a Macaroon chart, live points for the new song) and opens a live session on it, which the event live's
		// start names; a Macaroon chart's roulette draws a panic tune, the new song is the chart chosen.
		JsonObject nextNumberRouletteSelect(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeNextNumber(p);
			long chartId = r.GetLong("chartId");
			(long MusicId, long Difficulty, long Cost, long Category) chart;
			if (!liveCharts().TryGetValue(chartId, out chart) || (chart.Category != MacaroonCategory && chart.Category != NewSongCategory)) {
				throw new ApiError(ApiError.BadRequest, "No event chart " + chartId + ".");
			}
			long rate = Math.Max(1, r.GetLong("cpConsumeRate")), cost = chart.Cost * rate;
			bool newSong = chart.Category == NewSongCategory;
			if ((newSong ? p.LivePoint : p.NextNumberCp) < cost) {
				throw new ApiError(ApiError.BadRequest, newSong ? "Not enough live points." : "Not enough event CP.");
			}
			if (newSong) {
				p.LivePoint -= cost;
			} else {
				p.NextNumberCp -= cost;
			}
			var session = new LivePlayState { PlayId = state.NewPlayId(), ChartId = chartId, Rate = rate };
			p.Lives.Add(session);
			JsonObject res = ModelCatalog.Fill(ModelCatalog.Find("nnlive/rouletteselect"));
			res["sessionId"] = session.PlayId;
			res["eventCp"] = nextNumberStatus(p)["eventCp"].DeepClone();
			var tunes = panicTunes();
			if (newSong || tunes.Count == 0) {
				res["selectedEffect"] = new JsonObject { ["name"] = string.Empty, ["effectId"] = 0, ["param"] = 0 };
				res["selectedChart"] = newSong ? new JsonObject { ["chartId"] = chartId, ["userAchieveList"] = achieves(p, chartId), ["multiPanicClearStatus"] = new JsonArray() } : null;
			} else {
				var tune = tunes[rouletteRandom.Next(tunes.Count)];
				res["selectedEffect"] = new JsonObject { ["name"] = tune.Name, ["effectId"] = tune.Id, ["param"] = 0 };
				res["selectedChart"] = null;
			}
			return res;
		}

		// nnlive/top (ResNextNumberLiveTop): the event and the player's standing in it; the event's first top gives the
		// live points that pay for its new song, told in a popup.
		JsonObject nextNumberLiveTop(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			JsonObject res = ModelCatalog.Fill(ModelCatalog.Find("nnlive/top"));
			if (!p.NextNumberWelcomed) {
				p.NextNumberWelcomed = true;
				p.LivePoint += WelcomeLivePoints;
				res["livePointPopupList"] = new JsonArray(new JsonObject {
					["title"] = "Next Number Live", ["description"] = "Live points to play the new song.", ["livePointNum"] = WelcomeLivePoints,
				});
			}
			res["eventInfo"] = nextNumberInfo();
			res["userEventStatus"] = nextNumberStatus(p);
			return res;
		}

		// The lives this server holds, a banner each on the live select: the scene its banner loads (and its values).
		static readonly string[] liveEvents = { "SongSelect,1", "MultiPanicLiveTop", "CardLimitedLiveTop", "NextNumberLiveTop", "LiveBattleTop" };

		// exlive/select (ResLiveSelect): the lives held, all open.
		JsonObject liveSelect(ApiRequest r)
		{
			authenticate(r, r.Pid);
			var list = new JsonArray();
			foreach (string scene in liveEvents) {
				list.Add(new JsonObject { ["bannerPath"] = "live_banner_" + scene.Split(',')[0] + ".png", ["sceneName"] = scene, ["isOpen"] = true });
			}
			return new JsonObject { ["liveEventList"] = list };
		}

		// Chart categories (the game's ChartCategory) of the lives that answer their own charts, and the normal one.
		const long MultiPanicCategory = 8, CardLimitedCategory = 9, NormalCategory = 1;
		const long PanicDifficulty = 4;
		// The card-limited live's rule: one page (the unit's limit).
		const long CardLimitedRulePages = 1;

		// exlive/panic/top (ResMultiPanicLiveTop): the place and score of the player's last multi-panic live (place 0:
		// none played yet); the ranking and reward pages are not served.
		JsonObject multiPanicTop(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			LivePlayState last = lastLive(p, MultiPanicCategory);
			return new JsonObject {
				["previousPlaceId"] = last == null ? 0 : last.PlaceId, ["previousScore"] = last == null ? 0 : last.Score,
				["rankingUrl"] = string.Empty, ["rewardUrl"] = string.Empty,
			};
		}

		// exlive/limit/top (ResCardLimitedLiveTop): the score of the player's last card-limited live and the rule's pages;
		// the ranking and reward pages are not served.
		JsonObject cardLimitedTop(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			LivePlayState last = lastLive(p, CardLimitedCategory);
			return new JsonObject {
				["previousScore"] = last == null ? 0 : last.Score, ["rankingUrl"] = string.Empty, ["rewardUrl"] = string.Empty, ["numRule"] = CardLimitedRulePages,
			};
		}

		// The player's last finished live on a chart of the category, or null.
		LivePlayState lastLive(PlayerState p, long category)
		{
			var charts = liveCharts();
			return p.Lives.LastOrDefault(l => l.Finished && charts.TryGetValue(l.ChartId, out var c) && c.Category == category);
		}

		// Whether the unit meets the card-limited live's limits (m_exlive_limit_condition of its category), as the game
		// checks them: a unit with cards, and for each limit type (1 character, 2 card, 3 card type, 4 rarity) each card's
		// value among its params, for type 5 the count of cards.
		bool meetsCardLimit(PlayerState p, UnitState unit)
		{
			var cards = p.Cards.Where(c => unit.Slots.ContainsValue(c.UserCardId))
				.Select(c => masterRows("SELECT character_id, card_id, card_type_id, rarity_id FROM m_card WHERE card_id = $id", ("$id", c.CardId)).FirstOrDefault()).ToList();
			var limits = masterRows("SELECT type, param FROM m_exlive_limit_condition WHERE category = $category", ("$category", CardLimitedCategory))
				.GroupBy(row => toLong(row[0]), row => toLong(row[1]));
			return cards.Count > 0 && limits.All(limit => limit.Key == 5 ? limit.Contains(cards.Count)
				: cards.All(m => m != null && limit.Contains(limit.Key >= 1 && limit.Key <= 4 ? toLong(m[limit.Key - 1]) : 0)));
		}

		// live/main (ResLiveStageMain) and the multi-panic and card-limited lives' (exlive/*/main): the master's charts
		// of the categories shown, with the player's achievements on them and, a place each, no multi-panic clear; with
		// the next-number event where its charts are shown.
		JsonObject liveMain(ApiRequest r, Func<long, bool> shown)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeStamina(p);
			var charts = new JsonArray();
			long places = server.Master == null ? 0 : server.Master.Rows("SELECT id FROM m_exlive_panic_rule").Count();
			foreach (var chart in liveCharts().Where(c => shown(c.Value.Category))) {
				charts.Add(new JsonObject {
					["chartId"] = chart.Key,
					["userAchieveList"] = achieves(p, chart.Key),
					["isPlayablePanicTune"] = panicTuneOpen(p, chart.Key),
					["jacketCover"] = 0,
					["multiPanicClearStatus"] = new JsonArray(Enumerable.Range(0, (int)places + 1).Select(_ => (JsonNode)false).ToArray()),
				});
			}
			var res = new JsonObject {
				["message"] = string.Empty,
				["chartList"] = charts,
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
			};
			// The normal lives offer the panic tunes to choose.
			if (r.ApiName == "live/main") {
				res["panicTuneInfo"] = panicTuneInfo();
			}
			// The next-number event's charts come with the event.
			if (liveCharts().Values.Any(c => shown(c.Category) && (c.Category == MacaroonCategory || c.Category == NewSongCategory))) {
				res["eventInfo"] = nextNumberInfo();
				res["userEventStatus"] = nextNumberStatus(p);
			}
			return res;
		}

		// The player's achievements on a chart's song at its difficulty (as the live rewards are kept), one an
		// achievement type: best score, best combo, lives played, each with the rank reached.
		JsonArray achieves(PlayerState p, long chartId)
		{
			var song = songOf(chartId);
			return new JsonArray(achieveValues(p, chartId).Select((v, type) => (JsonNode)new JsonObject {
				["achieveType"] = type, ["highValue"] = v, ["highRank"] = p.LiveAchieveRanks.GetValueOrDefault((song.MusicId, song.Difficulty, type)),
			}).ToArray());
		}

		// A chart's song and difficulty ((0, 0): no chart).
		(long MusicId, long Difficulty) songOf(long chartId)
		{
			return liveCharts().TryGetValue(chartId, out var c) ? (c.MusicId, c.Difficulty) : (0, 0);
		}

		// The achievement values on a chart's song at its difficulty: best score, best combo, lives played (those finished).
		long[] achieveValues(PlayerState p, long chartId)
		{
			var song = songOf(chartId);
			var plays = p.Lives.Where(l => l.Finished && l.ChartId != 0 && songOf(l.ChartId) == song).ToList();
			return new[] { plays.Select(l => l.Score).DefaultIfEmpty(0).Max(), plays.Select(l => l.MaxCombo).DefaultIfEmpty(0).Max(), plays.Count };
		}

		// A live's achievements: each type's rank rises to the highest of the song's live rewards (m_live_reward, rank 0:
		// none) whose border its value reaches, and each rank newly reached gives its reward (money and friend points at
		// once, else to the present box).
		void rankAchievements(PlayerState p, long chartId)
		{
			var song = songOf(chartId);
			long[] values = achieveValues(p, chartId);
			for (int type = 0; type < values.Length && server.Master != null; type++) {
				long kept = p.LiveAchieveRanks.GetValueOrDefault((song.MusicId, song.Difficulty, type));
				var rows = server.Master.Rows("SELECT rank, reward_type, reward_num FROM m_live_reward WHERE music_id = $music AND difficulty = $difficulty AND achieve_type = $type AND rank > $kept AND border <= $value ORDER BY rank",
					("$music", song.MusicId), ("$difficulty", song.Difficulty), ("$type", type), ("$kept", kept), ("$value", values[type]));
				foreach (object[] row in rows) {
					long rank = Convert.ToInt64(row[0]), rewardType = Convert.ToInt64(row[1]), num = Convert.ToInt64(row[2]);
					switch (rewardType) {
					case RewardMoney: p.Money += num; break;
					case RewardFriendPoint: p.FriendPoint += num; break;
					default: state.AddPresent(p, (int)rewardType, 0, num, "Live achievement"); break;
					}
					p.LiveAchieveRanks[(song.MusicId, song.Difficulty, type)] = rank;
				}
			}
		}

		// A panic tune's strength (the game's param): the power the notes' way is raised to for Speed Up, the notes' size
		// swing for Rhythmical; else 1.
		static readonly Dictionary<long, double> panicTuneParams = new Dictionary<long, double> { [20] = 2.0, [26] = 0.2 };

		// The panic tunes the normal lives offer (the master's in effect now, the no-tune row first: the one chosen until
		// the player picks another), each with its strength; the revision counts them, so that a tune added marks the
		// button new.
		JsonObject panicTuneInfo()
		{
			var tunes = new JsonArray();
			if (server.Master != null) {
				foreach (object[] row in server.Master.Rows("SELECT panic_id, name FROM m_nnlive_panic WHERE delete_flg = 0 AND start_time <= $now AND (end_time = 0 OR end_time > $now) ORDER BY panic_id", ("$now", now))) {
					long id = Convert.ToInt64(row[0]);
					tunes.Add(new JsonObject { ["name"] = Convert.ToString(row[1]), ["effectId"] = id, ["param"] = panicTuneParams.GetValueOrDefault(id, 1.0) });
				}
			}
			return new JsonObject { ["selectablePanicTuneList"] = tunes, ["isPlayable"] = tunes.Count > 0, ["revision"] = tunes.Count };
		}

		// A normal chart takes a panic tune once its song's score at that difficulty has reached the first rank of its
		// live rewards; a panic chart at once (the game has no condition for it).
		bool panicTuneOpen(PlayerState p, long chartId)
		{
			(long MusicId, long Difficulty, long Cost, long Category) chart;
			return liveCharts().TryGetValue(chartId, out chart) && chart.Category == NormalCategory
				&& (chart.Difficulty == PanicDifficulty || p.LiveAchieveRanks.GetValueOrDefault((chart.MusicId, chart.Difficulty, 0)) > 0);
		}

		// live/guest (ResLiveStageGuest): the other players, guest users and computer players, with the leaders of their
		// first unit.
		JsonObject liveGuest(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var guests = new JsonArray();
			foreach (PlayerState g in state.Players.Where(x => x.Id != p.Id && x.SetupComplete).Concat(state.GuestUsers).Concat(rivals()).Take(10)) {
				UnitState unit = g.Units.FirstOrDefault();
				var leaders = new JsonArray();
				for (int group = 1; unit != null && group <= 3; group++) {
					long userCardId = unit.Slots.GetValueOrDefault((group, 1));
					leaders.Add(g.Cards.Where(c => c.UserCardId == userCardId).Select(c => c.CardId).FirstOrDefault());
				}
				guests.Add(new JsonObject {
					["userId"] = g.Id, ["userName"] = g.Name, ["unitName"] = unit == null ? string.Empty : unit.Name, ["level"] = g.Level,
					["guestType"] = 0, ["friendPoint"] = 10, ["groupLeaderList"] = leaders,
				});
			}
			return new JsonObject { ["message"] = string.Empty, ["guestList"] = guests };
		}

		// live/unit (ResLiveStageUnit): an event chart's event, a normal chart's panic tunes.
		JsonObject liveUnit(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var res = new JsonObject { ["message"] = string.Empty };
			(long MusicId, long Difficulty, long Cost, long Category) chart;
			if (liveCharts().TryGetValue(r.GetLong("chartId"), out chart) && (chart.Category == MacaroonCategory || chart.Category == NewSongCategory)) {
				res["eventInfo"] = nextNumberInfo();
				res["userEventStatus"] = nextNumberStatus(p);
			} else if (chart.Category == NormalCategory) {
				res["panicTuneInfo"] = panicTuneInfo();
			}
			return res;
		}

		// live/start (ResLiveStageStart): spends the chart's stamina and starts a play with the chosen unit: its nine
		// members (group by group), each group's appeal (the base score of a tap: its cards' attack) and the unit's
		// total tension (the live's HP: its cards' HP).
		JsonObject liveStart(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long chartId = r.GetLong("chartId");
			(long MusicId, long Difficulty, long Cost, long Category) chart;
			if (!liveCharts().TryGetValue(chartId, out chart)) {
				throw new ApiError(ApiError.BadRequest, "No chart " + chartId + ".");
			}
			UnitState unit = p.Units.FirstOrDefault(u => u.Id == r.GetLong("unitId"));
			if (unit == null) {
				throw new ApiError(ApiError.BadRequest, "No unit " + r.GetLong("unitId") + ".");
			}
			// A panic tune chosen must be one offered, on a chart open to it (an event live's is its roulette's).
			long tune = r.GetLong("selectPanicTuneId");
			if (tune != 0 && !r.Has("sessionId") && (!panicTuneOpen(p, chartId) || !panicTuneInfo()["selectablePanicTuneList"].AsArray().Any(t => (long)t["effectId"] == tune))) {
				throw new ApiError(ApiError.BadRequest, "Panic tune " + tune + " is not open on chart " + chartId + ".");
			}
			// A card-limited live takes a unit that meets its limits; a multi-panic live names a place of the master.
			if (chart.Category == CardLimitedCategory && !meetsCardLimit(p, unit)) {
				throw new ApiError(ApiError.BadRequest, "The unit does not meet the live's limits.");
			}
			if (chart.Category == MultiPanicCategory && masterRows("SELECT id FROM m_exlive_panic_rule WHERE id = $id", ("$id", r.GetLong("placeId"))).Count == 0) {
				throw new ApiError(ApiError.BadRequest, "No place " + r.GetLong("placeId") + ".");
			}
			normalizeStamina(p);
			LivePlayState play;
			if (r.Has("sessionId")) {
				// An event live: paid for when its session was opened (nnlive/rouletteselect).
				play = p.Lives.FirstOrDefault(l => l.PlayId == r.GetLong("sessionId") && l.ChartId == chartId && !l.Finished);
				if (play == null) {
					throw new ApiError(ApiError.BadRequest, "No event session " + r.GetLong("sessionId") + ".");
				}
			} else {
				if (p.Stamina < chart.Cost) {
					throw new ApiError(ApiError.BadRequest, "Not enough CP.");
				}
				if (p.Stamina >= p.MaxStamina) {
					p.StaminaTime = now;
				}
				p.Stamina -= chart.Cost;
				play = new LivePlayState { PlayId = state.NewPlayId(), ChartId = chartId };
				p.Lives.Add(play);
			}
			play.UnitId = unit.Id;
			play.GuestUserId = r.GetLong("guestUserId");
			play.PlaceId = r.GetLong("placeId");
			var members = new JsonArray();
			var groups = new JsonArray();
			long tension = 0;
			for (int group = 1; group <= 3; group++) {
				long appeal = 0;
				for (int pos = 1; pos <= 3; pos++) {
					CardState card = p.Cards.FirstOrDefault(c => c.UserCardId == unit.Slots[(group, pos)]);
					members.Add(new JsonObject { ["memberNumber"] = pos - 1, ["userCardId"] = card == null ? 0 : card.UserCardId, ["cardId"] = card == null ? 0 : card.CardId });
					appeal += card == null ? 0 : card.Atk;
					tension += card == null ? 0 : card.Hp;
				}
				groups.Add(new JsonObject { ["normalTimeValue"] = Math.Max(1, appeal), ["sistersTimeValue"] = Math.Max(1, appeal * 3 / 2) });
			}
			return new JsonObject {
				["playId"] = play.PlayId,
				["musicId"] = chart.MusicId,
				["difficulty"] = chart.Difficulty,
				["unitTotalTension"] = Math.Max(1, tension),
				["groupList"] = groups,
				["unitMemberList"] = members,
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
			};
		}

		// live/result (ResLiveStageResult): keeps the play's score, combo and judgements and ranks its achievements; gives
		// money (a tenth of the score) and experience (ten a cleared live), and friend points to a play with a guest; the
		// panic tunes its score opens are told (a flag a difficulty: easy first).
		JsonObject liveResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			LivePlayState play = p.Lives.FirstOrDefault(l => l.PlayId == r.GetLong("playId"));
			if (play == null || play.Finished) {
				throw new ApiError(ApiError.BadRequest, "No live " + r.GetLong("playId") + " in play.");
			}
			var before = Enumerable.Range(1, (int)PanicDifficulty).Select(d => panicTunesOpenAt(p, play.ChartId, d)).ToList();
			play.Finished = true;
			play.Score = r.GetLong("score");
			play.MaxCombo = r.GetLong("maxCombo");
			play.Judges = r.GetLongList("noteJudgeList");
			long money = play.Score / 10, exp = r.GetLong("result") == 1 ? 10 : 0, friendPoint = play.GuestUserId != 0 ? 10 : 0;
			p.Money += money;
			bool levelUp = gainLiveExp(p, exp);
			p.FriendPoint += friendPoint;
			rankAchievements(p, play.ChartId);
			var res = new JsonObject {
				["cardRewardList"] = new JsonArray(),
				["getFriendPoint"] = friendPoint,
				["getExp"] = exp,
				["levelUpFlg"] = levelUp,
				["getMoney"] = money,
				["getCardList"] = new JsonArray(),
				["userCardList"] = new JsonArray(),
				["userStatus"] = new JsonObject {
					["level"] = p.Level, ["exp"] = p.Exp, ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["money"] = p.Money,
					["friendPoint"] = p.FriendPoint, ["cardNum"] = p.Cards.Count, ["maxFriendNum"] = p.MaxFriendNum, ["charismaRecoveryTime"] = p.StaminaTime,
				},
				["isMaxMode"] = false,
				["isNewPlayablePanicTuneDifficultyList"] = new JsonArray(Enumerable.Range(1, (int)PanicDifficulty)
					.Select(d => (JsonNode)(!before[d - 1] && panicTunesOpenAt(p, play.ChartId, d))).ToArray()),
				["rewardPopupList"] = new JsonArray(),
			};
			// An event live's result carries its event's part (plain values, the live's score): the next-number event's
			// standing, the multi-panic or the card-limited live's.
			string part = r.ApiName == "nnlive/result" ? "userEventStatus" : r.ApiName == "exlive/panic/result" ? "multiPanicInfo"
				: r.ApiName == "exlive/limit/result" ? "cardLimitedInfo" : null;
			if (part != null) {
				res[part] = ModelCatalog.Fill(ModelCatalog.Find(r.ApiName))[part]?.DeepClone();
			}
			if (part == "multiPanicInfo" || part == "cardLimitedInfo") {
				res[part]["score"] = play.Score;
				// Their result shows the player's Ing standing too: the characters' Ing levels and points in all (a live
				// gives none here).
				var chars = ingCharacters(p);
				res["ingStatus"] = new JsonObject { ["getLevel"] = 0, ["totalLevel"] = chars.Sum(c => c.IngLevel), ["getExp"] = 0, ["totalExp"] = chars.Sum(c => c.IngPoint) };
			}
			// The card-limited live earns no event points, so its part names no next reward.
			if (part == "cardLimitedInfo") {
				res[part]["nextRewardEventPoint"] = null;
			}
			// The multi-panic place holds an audience of 100 a floor (its id); the satisfaction is the share of the notes
			// judged Great or better (noteJudgeList: Max, Perfect, Great, Good, Bad, Miss), and as much of the audience comes.
			if (part == "multiPanicInfo") {
				long notes = play.Judges.Sum(), rate = notes == 0 ? 0 : play.Judges.Take(3).Sum() * 100 / notes;
				res[part]["satisfactoryRate"] = rate;
				res[part]["audienceMaxNum"] = play.PlaceId * 100;
				res[part]["audienceNum"] = play.PlaceId * rate;
			}
			// A next-number event live earns a live point (the new song's pay) and event points: a hundredth of the score
			// and 10 for the live, times the rate it was paid at, both times max mode's rate when it is on (the rewards of
			// the borders they cross given); out of max mode it fills the synchro gauge, and a full gauge starts max mode.
			if (part == "userEventStatus") {
				normalizeNextNumber(p);
				long rate = p.MaxModeEndTime != 0 ? MaxModeRate : 1;
				long gauge = p.MaxModeEndTime != 0 ? 0 : Math.Min(SynchroGaugeMax - p.SynchroGauge, SynchroGaugePerRate * play.Rate);
				p.SynchroGauge += gauge;
				if (p.MaxModeEndTime == 0 && p.SynchroGauge >= SynchroGaugeMax) {
					p.MaxModeEndTime = now + MaxModeSecond;
				}
				p.LivePoint += rate;
				res[part]["getSynchroGauge"] = gauge;
				res[part]["synchroGaugeRate"] = p.SynchroGauge;
				res[part]["damageRate"] = (double)rate;
				res[part]["livePointGetRate"] = rate;
				res[part]["eventPointGetRate"] = rate;
				res["isMaxMode"] = p.MaxModeEndTime != 0;
				long points = (play.Score / 100 + 10) * play.Rate * rate;
				JsonObject info = ModelCatalog.Fill(typeof(NetworkModel.EventPointInfo));
				info["rewardEventPointList"] = giveEventRewards(p, moneyRewards(p.NextNumberEventPoint + points), p.NextNumberEventPoint, "Next number live");
				p.NextNumberEventPoint += points;
				info["eventItemName"] = nextNumberInfo()["eventItemName"].DeepClone();
				info["getUserEventItem"] = rate;
				info["userEventItem"] = p.LivePoint;
				info["getUserEventPoint"] = points;
				info["userEventPoint"] = p.NextNumberEventPoint;
				info["userEventRanking"] = nextNumberRanking(p);
				info["nextRewardEventPoint"] = nextReward(p.NextNumberEventPoint);
				res["eventPointInfo"] = info;
			}
			return res;
		}

		// Whether the normal chart of a chart's song at difficulty d takes panic tunes.
		bool panicTunesOpenAt(PlayerState p, long chartId, long d)
		{
			var song = songOf(chartId);
			return liveCharts().Any(c => c.Value.MusicId == song.MusicId && c.Value.Difficulty == d && c.Value.Category == NormalCategory && panicTuneOpen(p, c.Key));
		}

		// live/continue (ResLiveStageContinue): a live whose HP ran out goes on for the continue price (m_key_value
		// LiveContinuePrice) in coins, free ones first; answers the coins left.
		JsonObject liveContinue(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			LivePlayState play = p.Lives.FirstOrDefault(l => l.PlayId == r.GetLong("playId"));
			if (play == null || play.Finished) {
				throw new ApiError(ApiError.BadRequest, "No live " + r.GetLong("playId") + " in play.");
			}
			long price = server.Master == null ? 0 : server.Master.Rows("SELECT value FROM m_key_value WHERE key = $key", ("$key", "LiveContinuePrice")).Select(row => Convert.ToInt64(row[0])).FirstOrDefault();
			spendCoins(p, price);
			return new JsonObject { ["userStatus"] = coinStatus(p) };
		}

		// Experience gained: the level rises to the highest whose accumulated experience is reached (user level
		// master); answers whether it rose.
		bool gainLiveExp(PlayerState p, long exp)
		{
			int level = p.Level;
			p.Exp += exp;
			if (server.Master != null) {
				p.Level = Math.Max(p.Level, (int)server.Master.LevelOf(p.Exp));
			}
			return p.Level > level;
		}

		// chart id -> (music, difficulty, stamina a play costs, category), from the master.
		Dictionary<long, (long MusicId, long Difficulty, long Cost, long Category)> liveCharts()
		{
			var charts = new Dictionary<long, (long, long, long, long)>();
			if (server.Master != null) {
				foreach (object[] row in server.Master.Rows("SELECT chart_id, music_id, difficulty, resource_num, category FROM m_live_chart_new ORDER BY chart_id")) {
					charts[Convert.ToInt64(row[0])] = (Convert.ToInt64(row[1]), Convert.ToInt64(row[2]), Convert.ToInt64(row[3]), Convert.ToInt64(row[4]));
				}
			}
			return charts;
		}
	}
}
