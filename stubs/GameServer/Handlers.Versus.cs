// Stand-in for the game server's versus-event handlers (server not available here): the live rival event
// (livepvp/*: event top, chart draw, rival matching, star items) and the team battle event (teambattle/*: entry, event
// unit, rivals, a three-round battle, its result and the spy scope), built from GameState and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// The teams of the team battle event (card type ids: model, player, dancer).
		static readonly long[] versusTeams = { 3, 4, 5 };
		const long EventStarRecoverySecond = 1800, EventCpRecoverySecond = 600, PvpTimeLimit = 30, GachaNeedPoint = 100;
		const int NoEventError = 3207, AlreadyReceivedError = 3227, ShortageError = 3208;
		const long RivalCpu = 1, ResultWin = 1, ResultLose = 2, NextActionSuccess = 2;
		// The live rival event's star items (the game's PvpChargerBase: small and full) and the team battle's spy scope.
		const long ItemMiniStar = 37, ItemFullStar = 38, ItemSpyScope = 41;
		long nextVersusId = 1;

		partial void addVersus()
		{
			Table["livepvp/main"] = pvpMain;
			Table["livepvp/unit"] = pvpUnit;
			Table["livepvp/preparation"] = pvpPreparation;
			Table["livepvp/start"] = pvpStart;
			Table["livepvp/result"] = pvpResult;
			Table["livepvp/item"] = pvpItem;
			Table["teambattle/main"] = teamBattleMain;
			Table["teambattle/team/list"] = teamBattleTeamList;
			Table["teambattle/team/select"] = teamBattleTeamSelect;
			Table["teambattle/unit/edit"] = teamBattleUnitEdit;
			Table["teambattle/attack/list"] = teamBattleAttackList;
			Table["teambattle/preparation"] = teamBattlePreparation;
			Table["teambattle/fight"] = teamBattleFight;
			Table["teambattle/result"] = teamBattleResult;
			Table["teambattle/item"] = teamBattleItem;
			// login also carries the team battle's event unit once one is made (the client makes a blank one else).
			Func<ApiRequest, JsonObject> login = Table["login"];
			Table["login"] = r => {
				JsonObject res = login(r);
				PlayerState p = state.Find(r.Pid);
				if (p != null && p.Versus.EventUnit.Count > 0) {
					res["userEventUnitList"] = new JsonArray(eventUnit(p.Versus));
				}
				return res;
			};
		}

		// livepvp/main (ResPvpLiveMain): the event (open a week around now), its charts and the player's standing.
		JsonObject pvpMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverStars(p);
			var charts = new JsonArray();
			if (server.Master != null) {
				foreach (var c in server.Master.Charts(1)) {
					charts.Add(new JsonObject { ["musicId"] = c.MusicId, ["chartName"] = "chart " + c.ChartId });
				}
			}
			return new JsonObject {
				["pvpEventInfo"] = new JsonObject {
					["rankingUrl"] = server.Url + "/event/ranking",
					["rewardUrl"] = server.Url + "/event/reward",
					["numRule"] = 1,
					["eventStatus"] = 1,
					["startTime"] = now - 86400,
					["endTime"] = now + 6 * 86400,
					["message"] = string.Empty,
					["pvpEventNumber"] = 1,
					["StartTime"] = now - 86400,
					["EndTime"] = now + 6 * 86400,
					["isOpenEvent"] = true,
					["backGroundName"] = server.BackgroundFile,
					["eventStarRecoverySecond"] = EventStarRecoverySecond,
					["resourceType"] = 0,
					["resourceNum"] = 1,
					["scenarioScript"] = string.Empty,
					["candidateChartList"] = charts,
					["userPvPEventStatus"] = pvpStatus(p, true),
				},
				["isGachaReady"] = p.EventPoint >= GachaNeedPoint,
			};
		}

		// livepvp/unit (ResPvpLiveChartUnit): the charts of the difficulty asked for (with the player's achievements on
		// each), one of them drawn.
		JsonObject pvpUnit(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverStars(p);
			if (v.EventStar <= 0) {
				throw new ApiError(ShortageError, "No stars left.");
			}
			var charts = server.Master == null ? new List<(long ChartId, long MusicId)>() : server.Master.Charts(r.GetLong("difficulty"));
			if (charts.Count == 0) {
				throw new ApiError(ApiError.NotFound, "No chart of difficulty " + r.GetLong("difficulty") + ".");
			}
			var drawn = charts[(int)(nextVersusId++ % charts.Count)];
			v.ChartId = drawn.ChartId;
			v.MusicId = drawn.MusicId;
			v.Difficulty = r.GetLong("difficulty");
			return new JsonObject {
				["timeLimit"] = PvpTimeLimit,
				["pvpEventChartList"] = new JsonArray(charts.Select(c => (JsonNode)new JsonObject {
					["isSelected"] = c.ChartId == v.ChartId,
					["chartList"] = new JsonObject { ["chartId"] = c.ChartId, ["userAchieveList"] = achieves(p, c.ChartId),
						["isPlayablePanicTune"] = false, ["jacketName"] = "jacket_" + c.MusicId + ".png", ["jacketCover"] = 0 },
				}).ToArray()),
				["eventCp"] = starStatus(p),
			};
		}

		// livepvp/preparation (ResPvpLivePreparation): a computer rival for the unit chosen, and the match's session.
		JsonObject pvpPreparation(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverStars(p);
			UnitState unit = p.Units.FirstOrDefault(u => u.Id == r.GetLong("unitId"));
			if (unit == null) {
				throw new ApiError(ApiError.BadRequest, "No unit " + r.GetLong("unitId") + ".");
			}
			v.UnitId = unit.Id;
			v.SessionId = nextVersusId++;
			var leader = rivalCards(p, 0).FirstOrDefault();
			var rival = pvpStatus(p, false);
			rival["rating"] = v.Rating + 50;
			rival["rivalType"] = RivalCpu;
			rival["UserId"] = 0;
			rival["UserName"] = "Rival " + v.SessionId;
			rival["Level"] = p.Level;
			rival["unitName"] = "RIVAL UNIT";
			rival["unitLeaderCardId"] = leader.CardId;
			rival["eventRanking"] = 0;
			rival["rivalCommentId"] = 0;
			return new JsonObject {
				["timeLimit"] = PvpTimeLimit,
				["nextConnectionFrame"] = 0,
				["userNextAction"] = NextActionSuccess,
				["SessionId"] = v.SessionId,
				["userPvpEventStarStatus"] = starStatus(p),
				["rivalPvpEventStatus"] = rival,
			};
		}

		// livepvp/start (ResPvpLiveStart): the live of the match SessionId begins; useNumEventStar stars are spent (at
		// least one, as the star panel always holds one in use).
		JsonObject pvpStart(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverStars(p);
			if (v.SessionId == 0 || v.SessionId != r.GetLong("SessionId")) {
				throw new ApiError(ApiError.BadRequest, "No match " + r.GetLong("SessionId") + ".");
			}
			// The star items used on the pre-live (itemIdList, with their counts by position) are spent and their stars
			// added first, up to the maximum, as the panel counted them.
			var itemIds = r.GetLongList("itemIdList");
			var itemCounts = r.GetLongList("useNumRecoveryItemList");
			for (int i = 0; i < itemIds.Count; i++) {
				var (item, effect) = heldEventItem(p, itemIds[i], ItemEffectType.Holollium);
				if (item.Num < itemCounts[i]) {
					throw new ApiError(ApiError.BadRequest, "Item " + itemIds[i] + " is not held " + itemCounts[i] + " times.");
				}
				item.Num -= itemCounts[i];
				v.EventStar = Math.Min(v.MaxEventStar, v.EventStar + effect * itemCounts[i]);
			}
			long stars = Math.Max(1, r.GetLong("useNumEventStar"));
			if (stars > v.EventStar) {
				throw new ApiError(ShortageError, "Not enough stars.");
			}
			if (v.EventStar >= v.MaxEventStar) {
				v.EventStarTime = now;
			}
			v.EventStar -= stars;
			v.UsedStars = stars;
			// The unit's nine members group by group, each group's appeal (its cards' attack) and the unit's tension
			// (its cards' HP), as a live's start gives them.
			UnitState unit = p.Units.First(u => u.Id == v.UnitId);
			var members = unit.Slots.Select(s => (s.Key, Card: p.Cards.FirstOrDefault(c => c.UserCardId == s.Value))).ToList();
			var groups = members.GroupBy(m => m.Key.Group, m => m.Card == null ? 0 : m.Card.Atk).Select(g => Math.Max(1, g.Sum()));
			return new JsonObject {
				["playId"] = v.SessionId,
				["musicId"] = v.MusicId,
				["difficulty"] = v.Difficulty,
				["unitTotalTension"] = Math.Max(1, members.Sum(m => m.Card == null ? 0 : m.Card.Hp)),
				["groupList"] = new JsonArray(groups.Select(a => (JsonNode)new JsonObject { ["normalTimeValue"] = a, ["sistersTimeValue"] = a * 3 / 2 }).ToArray()),
				["unitMemberList"] = new JsonArray(members.Select(m => (JsonNode)new JsonObject {
					["memberNumber"] = m.Key.Position - 1, ["userCardId"] = m.Card == null ? 0 : m.Card.UserCardId, ["cardId"] = m.Card == null ? 0 : m.Card.CardId,
				}).ToArray()),
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
				["timeLimit"] = PvpTimeLimit,
				["nextConnectionFrame"] = 0,
				["userNextAction"] = NextActionSuccess,
				["eventCp"] = starStatus(p),
			};
		}

		// livepvp/result (ResPvpLiveResult): the match of SessionId decided by score against the computer rival's
		// (its rating times 10); the rating moves 20 and event points are earned, once (also to spend on the event box).
		JsonObject pvpResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = p.Versus;
			if (v.SessionId == 0 || v.SessionId != r.GetLong("SessionId")) {
				throw new ApiError(ApiError.BadRequest, "No match " + r.GetLong("SessionId") + ".");
			}
			v.SessionId = 0;
			long score = r.GetLong("score"), rivalScore = (v.Rating + 50) * 10;
			bool win = score > rivalScore;
			long rating = v.Rating, ratingClass = v.RatingClass, points = win ? 200 : 50;
			v.Rating = Math.Max(0, v.Rating + (win ? 20 : -20));
			var rewards = giveEventRewards(p, pvpRewards(v.EventPoint + points), v.EventPoint, "Live rival event");
			v.EventPoint += points;
			p.EventPoint += points;
			v.StraightWins = win ? v.StraightWins + 1 : 0;
			v.Results.Add(win ? ResultWin : ResultLose);
			long exp = 30, money = win ? 300 : 100;
			p.Exp += exp;
			p.Money += money;
			return new JsonObject {
				["cardRewardList"] = new JsonArray(),
				["getFriendPoint"] = 0,
				["getExp"] = exp,
				["levelUpFlg"] = false,
				["getMoney"] = money,
				["getCardList"] = new JsonArray(),
				["userCardList"] = new JsonArray(),
				["userStatus"] = new JsonObject {
					["level"] = p.Level, ["exp"] = p.Exp, ["money"] = p.Money, ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime,
					["friendPoint"] = p.FriendPoint, ["cardNum"] = p.Cards.Count, ["maxFriendNum"] = p.MaxFriendNum,
				},
				["isNewPlayablePanicTuneDifficultyList"] = new JsonArray(),
				["rewardPopupList"] = new JsonArray(),
				["timeLimit"] = PvpTimeLimit,
				["nextConnectionFrame"] = 0,
				["userNextAction"] = NextActionSuccess,
				["userEventResult"] = new JsonObject {
					["useNumEventStar"] = v.UsedStars, ["pvpScore"] = score, ["unitAtkWeightedSum"] = 0, ["unitTension"] = 0,
					["maxCombo"] = r.GetLong("maxCombo"), ["isFullCombo"] = false, ["eventItemInfo"] = new JsonArray(),
					["matchResultType"] = win ? ResultWin : ResultLose, ["rating"] = rating, ["newRating"] = v.Rating,
					["ratingClass"] = ratingClass, ["newRatingClass"] = v.RatingClass, ["userEventPoint"] = v.EventPoint,
					["getUserEventPoint"] = points, ["eventRanking"] = 0,
				},
				["rivalEventResult"] = new JsonObject {
					["useNumEventStar"] = 1, ["pvpScore"] = rivalScore, ["unitAtkWeightedSum"] = 0, ["unitTension"] = 0,
					["maxCombo"] = 0, ["isFullCombo"] = false, ["eventItemInfo"] = new JsonArray(),
				},
				["rewardEventAchieveList"] = rewards,
			};
		}

		// livepvp/item (ResPvpLiveItem): uses one held star item itemId (m_item: an event item of the star effect type):
		// its effect in stars, up to the maximum; refused while the stars are full.
		JsonObject pvpItem(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverStars(p);
			var (item, effect) = heldEventItem(p, r.GetLong("itemId"), ItemEffectType.Holollium);
			if (v.EventStar >= v.MaxEventStar) {
				throw new ApiError(ApiError.BadRequest, "The stars are full.");
			}
			item.Num--;
			v.EventStar = Math.Min(v.MaxEventStar, v.EventStar + effect);
			if (v.EventStar >= v.MaxEventStar) {
				v.EventStarTime = now;
			}
			return new JsonObject { ["userPvpEventStarRecoveryStatus"] = starStatus(p), ["userItemList"] = userItem(item) };
		}

		// The live rival event's point rewards up to a number of points, by border: a small and a full star item at 50
		// and 200 points, then 1000 money at each 1000 points. Each goes to the present box once the points reach it.
		static readonly (long Border, int Type, long Id, long Num)[] pvpItemRewards = { (50, RewardItem, ItemMiniStar, 1), (200, RewardItem, ItemFullStar, 1) };

		static IEnumerable<(long Border, int Type, long Id, long Num)> pvpRewards(long upTo)
		{
			return pvpItemRewards.Concat(moneyRewards(upTo)).Where(x => x.Border <= upTo).OrderBy(x => x.Border);
		}

		// The events' point rewards up to a number of points: 1000 money at each 1000 points (nextReward tells the next).
		static IEnumerable<(long Border, int Type, long Id, long Num)> moneyRewards(long upTo)
		{
			return Enumerable.Range(1, (int)(upTo / 1000)).Select(k => (Border: k * 1000L, Type: RewardMoney, Id: 0L, Num: 1000L));
		}

		// Gives the rewards whose borders the points crossed (those above the points before) to the present box; answers
		// them as a result lists them.
		JsonArray giveEventRewards(PlayerState p, IEnumerable<(long Border, int Type, long Id, long Num)> rewards, long before, string from)
		{
			var crossed = rewards.Where(x => x.Border > before).ToList();
			foreach (var x in crossed) {
				state.AddPresent(p, x.Type, x.Id, x.Num, from + ": " + x.Border + " points");
			}
			return new JsonArray(crossed.Select(x => (JsonNode)eventReward(x)).ToArray());
		}

		static JsonObject eventReward((long Border, int Type, long Id, long Num) x)
		{
			return new JsonObject { ["rewardType"] = x.Type, ["rewardId"] = x.Id, ["rewardNum"] = x.Num, ["isSell"] = false, ["border"] = x.Border };
		}

		// The energy of the live rival event (stars) and of the team battle as MyPage announces it (EventCpForMyPage).
		JsonObject pvpEventCp(PlayerState p)
		{
			VersusState v = recoverStars(p);
			return new JsonObject { ["currentNum"] = v.EventStar, ["maxNum"] = v.MaxEventStar, ["recoveryTime"] = v.EventStarTime, ["recoverySecond"] = EventStarRecoverySecond };
		}

		JsonObject teamBattleEventCp(PlayerState p)
		{
			VersusState v = recoverEventCp(p);
			return new JsonObject { ["currentNum"] = v.EventCp, ["maxNum"] = v.MaxEventCp, ["recoveryTime"] = v.EventCpTime, ["recoverySecond"] = EventCpRecoverySecond };
		}

		VersusState recoverStars(PlayerState p)
		{
			VersusState v = p.Versus;
			long t = now;
			if (v.EventStar >= v.MaxEventStar) {
				v.EventStarTime = t;
			} else {
				long gained = Math.Max(0, t - v.EventStarTime) / EventStarRecoverySecond;
				v.EventStar = Math.Min(v.MaxEventStar, v.EventStar + gained);
				v.EventStarTime = v.EventStar >= v.MaxEventStar ? t : v.EventStarTime + gained * EventStarRecoverySecond;
			}
			return v;
		}

		// The stars, and the star items (m_item: event items of the star effect type) with the player's count of each.
		JsonObject starStatus(PlayerState p)
		{
			VersusState v = p.Versus;
			var items = masterRows("SELECT item_id FROM m_item WHERE delete_flg = 0 AND item_category = $category AND effect_type = $effect ORDER BY item_id",
				("$category", (long)ItemCategory.EventItem), ("$effect", (long)ItemEffectType.Holollium)).Select(x => Convert.ToInt64(x[0]));
			return new JsonObject {
				["eventStar"] = v.EventStar, ["maxEventStar"] = v.MaxEventStar, ["eventStarRecoveryTime"] = v.EventStarTime,
				["eventItemInfo"] = new JsonArray(items.Select(id => (JsonNode)new JsonObject {
					["recoveryItemId"] = id, ["numRecoveryItem"] = p.Items.Where(i => i.ItemId == id).Sum(i => i.Num),
				}).ToArray()),
			};
		}

		// The player's side of ResPvpUserEventStatusBase (UserPvPEventStatus when own adds points, rank and reward; the
		// rival's side shows no items).
		JsonObject pvpStatus(PlayerState p, bool own)
		{
			VersusState v = p.Versus;
			JsonObject o = starStatus(p);
			o["rating"] = v.Rating;
			o["ratingClass"] = v.RatingClass;
			o["matchResultInfo"] = results(v.Results);
			o["straightWins"] = v.StraightWins;
			if (own) {
				o["numEventPoint"] = v.EventPoint;
				o["userEventRanking"] = 0;
				o["nextReward"] = eventReward(pvpRewards(v.EventPoint + 1000).First(x => x.Border > v.EventPoint));
			} else {
				o["eventItemInfo"] = new JsonArray();
			}
			return o;
		}

		// The count of each result kind (1 win, 2 lose, 3 draw), one entry a kind.
		static JsonArray results(IEnumerable<long> list)
		{
			return new JsonArray(new long[] { ResultWin, ResultLose, 3 }.Select(x => (JsonNode)new JsonObject { ["matchResultType"] = x, ["matchResultNum"] = list.Count(y => y == x) }).ToArray());
		}

		// The next event point reward: the first of moneyRewards above the points.
		static JsonObject nextReward(long points)
		{
			return eventReward(moneyRewards(points + 1000).First(x => x.Border > points));
		}

		// teambattle/main (ResTeamBattleMain): the event (open), the player's team standing; eventStatus 3 before the
		// player joins a team, 4 after.
		JsonObject teamBattleMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverEventCp(p);
			var o = new JsonObject {
				["eventStatus"] = v.Team == 0 ? 3 : 4,
				["backGroundName"] = server.BackgroundFile,
				["rankingUrl"] = server.Url + "/event/ranking",
				["rewardUrl"] = server.Url + "/event/reward",
				["numRule"] = 1,
				["entryStartTime"] = now - 2 * 86400,
				["battleStartTime"] = now - 86400,
				["endTime"] = now + 6 * 86400,
				["eventCpRecoverySecond"] = EventCpRecoverySecond,
				["message"] = string.Empty,
				["teamBattleUserStatus"] = teamUserStatus(p),
				["isGachaReady"] = p.EventPoint >= GachaNeedPoint,
			};
			if (v.Team != 0) {
				var points = teamPoints();
				var ranking = points.OrderByDescending(x => x.Value).Select((x, i) => (Team: x.Key, Point: x.Value, Rank: i + 1L)).ToList();
				o["teamBattleTop"] = new JsonObject {
					["teamBattleTeamStatus"] = new JsonObject { ["rank"] = ranking.First(x => x.Team == v.Team).Rank, ["teamPoint"] = points[v.Team], ["teamStatus"] = 0, ["teamStatusEndTime"] = 0 },
					["teamBattleAttackLogList"] = new JsonArray(),
					["teamBattleRankingList"] = new JsonArray(ranking.Select(x => (JsonNode)new JsonObject { ["rank"] = x.Rank, ["team"] = x.Team, ["point"] = x.Point }).ToArray()),
				};
			}
			return o;
		}

		// teambattle/team/list (ResTeamBattleTeamList): the teams, ranked by their members' points; each takes the
		// player's entry (isEntry) while the player is in none.
		JsonObject teamBattleTeamList(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var points = teamPoints();
			var order = points.OrderByDescending(x => x.Value).Select(x => x.Key).ToList();
			return new JsonObject {
				["teamBattleEntryTeamList"] = new JsonArray(versusTeams.Select(t => (JsonNode)new JsonObject {
					["team"] = t, ["rank"] = order.IndexOf(t) + 1, ["limitedStatus"] = 0, ["isEntry"] = p.Versus.Team == 0,
				}).ToArray()),
			};
		}

		// teambattle/team/select (ResTeamBattleTeamSelect): joins the team selectTeam, once.
		JsonObject teamBattleTeamSelect(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long team = r.GetLong("selectTeam");
			if (!versusTeams.Contains(team)) {
				throw new ApiError(ApiError.BadRequest, "No team " + team + ".");
			}
			if (p.Versus.Team != 0) {
				throw new ApiError(ApiError.BadRequest, "Already in a team.");
			}
			p.Versus.Team = team;
			return new JsonObject();
		}

		// teambattle/unit/edit (ResTeamBattleUnitEdit): the event unit, position[] holding 0 and then nine user card ids
		// (group by group, 0: empty).
		JsonObject teamBattleUnitEdit(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			List<long> ids = r.GetLongList("position").Skip(1).ToList();
			VersusState v = p.Versus;
			if (ids.Any(id => id != 0 && p.Cards.All(c => c.UserCardId != id))) {
				throw new ApiError(ApiError.BadRequest, "Not the player's card.");
			}
			v.EventUnitName = r.Get("unitName", string.Empty);
			v.EventUnit.Clear();
			for (int i = 0; i < 9; i++) {
				v.EventUnit[(i / 3 + 1, i % 3 + 1)] = i < ids.Count ? ids[i] : 0;
			}
			return new JsonObject { ["teamBattleUserUnit"] = eventUnit(v) };
		}

		static JsonObject eventUnit(VersusState v)
		{
			return new JsonObject {
				["unitName"] = v.EventUnitName,
				["unitCardList"] = new JsonArray(v.EventUnit.Select(s => (JsonNode)new JsonObject { ["group"] = s.Key.Group, ["position"] = s.Key.Position, ["userCardId"] = s.Value }).ToArray()),
			};
		}

		// teambattle/attack/list (ResTeamBattleGetAttackList): rivals of the other teams to attack.
		JsonObject teamBattleAttackList(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			requireTeam(p);
			var list = new JsonArray();
			foreach (var rival in rivals(p)) {
				var cards = rivalCards(p, rival.Id);
				list.Add(new JsonObject {
					["userId"] = rival.Id, ["userName"] = rival.Name, ["level"] = rival.Level, ["leaderFaceId"] = cards.Count == 0 ? 0 : server.Master.CharacterOf(cards[0].CardId),
					["team"] = rival.Team, ["teamRanking"] = 0, ["unitAtk"] = cards.Sum(c => c.Atk), ["unitHp"] = cards.Sum(c => c.Hp),
					["matchResultInfo"] = results(p.Versus.TeamResults.Where(x => x.Rival == rival.Id).Select(x => x.Result)),
				});
			}
			return new JsonObject { ["teamBattleAttackList"] = list };
		}

		// teambattle/preparation (ResTeamBattlePreparation): a battle against rivalId, for one energy point.
		JsonObject teamBattlePreparation(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverEventCp(p);
			requireTeam(p);
			var rival = rivals(p).FirstOrDefault(x => x.Id == r.GetLong("rivalId"));
			if (rival.Id == 0) {
				throw new ApiError(ApiError.BadRequest, "No rival " + r.GetLong("rivalId") + ".");
			}
			if (v.EventCp <= 0) {
				throw new ApiError(ShortageError, "No energy left.");
			}
			if (v.EventCp >= v.MaxEventCp) {
				v.EventCpTime = now;
			}
			v.EventCp--;
			var battle = new TeamBattleState { Id = nextVersusId++, RivalId = rival.Id, RivalName = rival.Name, RivalTeam = rival.Team };
			battle.RivalCards.AddRange(rivalCards(p, rival.Id));
			v.Battle = battle;
			return new JsonObject {
				["battleId"] = battle.Id,
				["teamBattleRivalStatus"] = new JsonObject {
					["userId"] = rival.Id, ["userName"] = rival.Name, ["level"] = rival.Level, ["team"] = rival.Team,
					["unitAtk"] = battle.RivalCards.Sum(c => c.Atk), ["unitHp"] = battle.RivalCards.Sum(c => c.Hp),
				},
				["teamBattleRivalUnit"] = new JsonObject {
					["unitName"] = "RIVAL UNIT",
					["teamBattleRivalUnitCardList"] = new JsonArray(battle.RivalCards.Select(c => (JsonNode)new JsonObject {
						["cardStatus"] = 0, ["group"] = c.Group, ["position"] = c.Position, ["cardId"] = c.CardId,
						["faceId"] = server.Master == null ? 0 : server.Master.CharacterOf(c.CardId), ["atk"] = c.Atk, ["hp"] = c.Hp,
					}).ToArray()),
				},
				["eventCp"] = eventCp(v),
			};
		}

		// teambattle/fight (ResTeamBattleFight): one round. selectOrderList holds 0 then the three user cards chosen;
		// they fight the rival's next three cards: each turn both sides strike with their summed attack until a side's
		// summed HP is gone (three turns at most; then the larger share of HP left wins). Two round wins end the battle.
		JsonObject teamBattleFight(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			TeamBattleState b = p.Versus.Battle;
			if (b == null || b.Id != r.GetLong("battleId") || b.Finished) {
				throw new ApiError(ApiError.BadRequest, "No battle " + r.GetLong("battleId") + " in progress.");
			}
			var chosen = r.GetLongList("selectOrderList").Skip(1).ToList();
			var cards = chosen.Select(id => p.Cards.FirstOrDefault(c => c.UserCardId == id)).ToList();
			if (chosen.Count != 3 || cards.Any(c => c == null) || chosen.Distinct().Count() != 3 || chosen.Any(b.PlayerCards.Contains)) {
				throw new ApiError(ApiError.BadRequest, "Three unused cards of the player must be chosen.");
			}
			var unitCards = p.Versus.EventUnit.Values.Where(id => id != 0).ToList();
			if (unitCards.Count > 0 && chosen.Any(id => !unitCards.Contains(id))) {
				throw new ApiError(ApiError.BadRequest, "The cards must be in the event unit.");
			}
			var rivalRound = b.RivalCards.Skip(b.Round * 3).Take(3).ToList();
			b.Round++;
			b.PlayerCards.AddRange(chosen);
			// The same-type mark (teamEffectType 1) on the cards of the side's team type adds their bonus HP.
			var userMarks = typeEffects(cards.Select(c => (c.CardId, c.Hp)), p.Versus.Team);
			var enemyMarks = typeEffects(rivalRound.Select(c => (c.CardId, c.Hp)), b.RivalTeam);
			long userAtk = cards.Sum(c => c.Atk), userHp = cards.Sum(c => c.Hp) + userMarks.Hp, userMax = Math.Max(1, userHp);
			long enemyAtk = rivalRound.Sum(c => c.Atk), enemyHp = rivalRound.Sum(c => c.Hp) + enemyMarks.Hp, enemyMax = Math.Max(1, enemyHp);
			var turns = new JsonArray();
			for (int t = 0; t < 3 && userHp > 0 && enemyHp > 0; t++) {
				userHp = Math.Max(0, userHp - enemyAtk);
				enemyHp = Math.Max(0, enemyHp - userAtk);
				turns.Add(new JsonObject { ["userHp"] = userHp, ["enemyHp"] = enemyHp });
			}
			b.LastVictory = userHp * enemyMax > enemyHp * userMax;
			if (b.LastVictory) {
				b.WinRounds++;
			} else {
				b.LoseRounds++;
			}
			b.Finished = b.WinRounds >= 2 || b.LoseRounds >= 2 || b.Round >= 3;
			int round = b.Round;
			return new JsonObject {
				["isFinish"] = b.Finished,
				["isVictory"] = b.LastVictory,
				["nowRound"] = round,
				["numWinRound"] = b.WinRounds,
				["teamBattleUnitCardList"] = new JsonArray(p.Versus.EventUnit.Where(s => s.Value != 0).Select(s => (JsonNode)new JsonObject {
					["cardStatus"] = b.PlayerCards.Contains(s.Value) ? 1 : 0, ["group"] = s.Key.Group, ["position"] = s.Key.Position,
				}).ToArray()),
				["teamBattleRivalUnitCardList"] = new JsonArray(b.RivalCards.Select((c, i) => (JsonNode)new JsonObject {
					["cardStatus"] = i < round * 3 ? 1 : 0, ["group"] = c.Group, ["position"] = c.Position, ["orderId"] = i + 1,
				}).ToArray()),
				["turnList"] = turns,
				["playerTypeEffectList"] = userMarks.List,
				["rivalTypeEffectList"] = enemyMarks.List,
			};
		}

		// A round's same-type marks: the cards (numbered from 1 in their order) of the team's type, each with its bonus HP.
		(JsonArray List, long Hp) typeEffects(IEnumerable<(long CardId, long Hp)> cards, long team)
		{
			var marked = cards.Select((c, i) => (Num: i + 1, Hp: sameTypeHp(c.CardId, c.Hp, team))).Where(c => c.Hp > 0).ToList();
			var positions = new JsonArray(marked.Select(c => (JsonNode)new JsonObject { ["num"] = c.Num, ["effectAtk"] = 0, ["effectHP"] = c.Hp }).ToArray());
			return (marked.Count == 0 ? new JsonArray() : new JsonArray(new JsonObject { ["teamEffectType"] = 1, ["positionList"] = positions }), marked.Sum(c => c.Hp));
		}

		// teambattle/result (ResTeamBattleResult): a finished battle's points (also to spend on the event box) and the rewards
		// of the borders they cross, exp and money, once.
		JsonObject teamBattleResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = p.Versus;
			TeamBattleState b = v.Battle;
			if (b == null || b.Id != r.GetLong("battleId")) {
				throw new ApiError(NoEventError, "No battle " + r.GetLong("battleId") + ".");
			}
			if (b.ResultReceived) {
				throw new ApiError(AlreadyReceivedError, "The result was already received.");
			}
			if (!b.Finished) {
				throw new ApiError(ApiError.BadRequest, "The battle is not finished.");
			}
			b.ResultReceived = true;
			bool win = b.WinRounds > b.LoseRounds;
			v.TeamStraightWins = win ? v.TeamStraightWins + 1 : 0;
			v.TeamResults.Add((b.RivalId, win ? ResultWin : ResultLose));
			long points = (win ? 100 : 30) + b.WinRounds * 20;
			var rewards = giveEventRewards(p, moneyRewards(v.TeamEventPoint + points), v.TeamEventPoint, "Team battle");
			v.TeamEventPoint += points;
			p.EventPoint += points;
			long exp = win ? 50 : 20, money = win ? 500 : 200;
			p.Exp += exp;
			p.Money += money;
			var res = new JsonObject {
				["teamBattleEventResult"] = new JsonObject {
					["matchResultType"] = win ? ResultWin : ResultLose, ["userEventPoint"] = v.TeamEventPoint, ["getUserEventPoint"] = points,
					["eventRanking"] = 0, ["getTeamPoint"] = points, ["attackTeamPoint"] = points, ["straightWins"] = v.TeamStraightWins, ["isBonusTime"] = false,
				},
				["rewardEventAchieveList"] = rewards,
				["getExp"] = exp,
				["levelUpFlg"] = false,
				["getMoney"] = money,
				["userStatus"] = new JsonObject {
					["level"] = p.Level, ["exp"] = p.Exp, ["money"] = p.Money, ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime,
				},
			};
			// Each third straight win gives a spy scope, to the present box (the list is left out when none is won).
			if (win && v.TeamStraightWins % 3 == 0) {
				state.AddPresent(p, RewardItem, ItemSpyScope, 1, "Team battle: " + v.TeamStraightWins + " straight wins");
				res["rewardEventStraightWinsList"] = new JsonArray(eventReward((v.TeamStraightWins, RewardItem, ItemSpyScope, 1)));
			}
			return res;
		}

		// teambattle/item (ResTeamBattleItem): uses one held team battle item itemId; the spy scope (m_item effect type 4)
		// in the battle battleId while it goes on: it shows the order the rival's nine cards fight in, group by group
		// (orderId 1 to 9, three a round, as teambattle/fight takes them).
		JsonObject teamBattleItem(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			VersusState v = recoverEventCp(p);
			ItemState item = heldEventItem(p, r.GetLong("itemId"), ItemEffectType.SpyConey).Item;
			TeamBattleState b = v.Battle;
			if (b == null || b.Id != r.GetLong("battleId") || b.Finished) {
				throw new ApiError(ApiError.BadRequest, "No battle " + r.GetLong("battleId") + " in progress.");
			}
			item.Num--;
			return new JsonObject {
				["eventCp"] = eventCp(v),
				["teamBattleItemStatus"] = new JsonObject {
					["isScoreUp"] = false, ["scoreUpEndTime"] = 0, ["isHackingScope"] = true,
					["teamBattleRivalUnitOrderList"] = new JsonArray(b.RivalCards.Select((c, i) => (JsonNode)new JsonObject {
						["orderId"] = i + 1, ["group"] = c.Group, ["position"] = c.Position,
					}).ToArray()),
				},
				["userItemList"] = userItem(item),
			};
		}

		void requireTeam(PlayerState p)
		{
			if (p.Versus.Team == 0) {
				throw new ApiError(ApiError.BadRequest, "Not in a team.");
			}
		}

		VersusState recoverEventCp(PlayerState p)
		{
			VersusState v = p.Versus;
			long t = now;
			if (v.EventCp >= v.MaxEventCp) {
				v.EventCpTime = t;
			} else {
				long gained = Math.Max(0, t - v.EventCpTime) / EventCpRecoverySecond;
				v.EventCp = Math.Min(v.MaxEventCp, v.EventCp + gained);
				v.EventCpTime = v.EventCp >= v.MaxEventCp ? t : v.EventCpTime + gained * EventCpRecoverySecond;
			}
			return v;
		}

		static JsonObject eventCp(VersusState v)
		{
			return new JsonObject { ["numPoint"] = v.EventCp, ["maxPoint"] = v.MaxEventCp, ["recoveryTime"] = v.EventCpTime };
		}

		JsonObject teamUserStatus(PlayerState p)
		{
			VersusState v = p.Versus;
			return new JsonObject {
				["team"] = v.Team,
				["numEventPoint"] = v.TeamEventPoint,
				["numEventRanking"] = 0,
				["isPointUpTimeEvent"] = 0,
				["isPointUpTimeItem"] = 0,
				["eventStatusEndTime"] = 0,
				["itemStatusEndTime"] = 0,
				["eventCp"] = eventCp(v),
				["nextReward"] = nextReward(v.TeamEventPoint),
				["matchResultInfo"] = results(v.TeamResults.Select(x => x.Result)),
				["straightWins"] = v.TeamStraightWins,
				["userItemList"] = teamItems(p),
				["gachaNeedPoint"] = GachaNeedPoint,
				["consumableEventPoint"] = p.EventPoint,
			};
		}

		// The team battle's event items (m_item: event category 5, effect types 3 to 5) with the player's count of each.
		JsonArray teamItems(PlayerState p)
		{
			return new JsonArray(masterRows("SELECT item_id FROM m_item WHERE delete_flg = 0 AND item_category = 5 AND effect_type IN (3, 4, 5) ORDER BY item_id")
				.Select(x => Convert.ToInt64(x[0])).Select(id => (JsonNode)new JsonObject {
					["itemId"] = id, ["itemNum"] = p.Items.Where(i => i.ItemId == id).Sum(i => i.Num),
				}).ToArray());
		}

		// Each team's points: its members' event points.
		Dictionary<long, long> teamPoints()
		{
			return versusTeams.ToDictionary(t => t, t => state.Players.Where(x => x.Versus.Team == t).Sum(x => x.Versus.TeamEventPoint));
		}

		// The rivals a player may attack: the other players in a team but its own, then a computer rival for each
		// other team (ids 900000 + team).
		List<(long Id, string Name, long Level, long Team)> rivals(PlayerState p)
		{
			var list = state.Players.Where(x => x != p && x.Versus.Team != 0 && x.Versus.Team != p.Versus.Team)
				.Select(x => (x.Id, x.Name, (long)x.Level, x.Versus.Team)).ToList();
			foreach (long team in versusTeams.Where(t => t != p.Versus.Team)) {
				list.Add((900000 + team, "CPU " + team, p.Level, team));
			}
			return list;
		}

		// A rival's nine cards: a player's event unit (else its first cards), a computer rival's from the master's
		// starter cards in turn, at a strength that grows with its place among the player's computer rivals: a third of
		// the cards' stats for the first (a new player's unit beats it), two thirds for the second.
		List<(int Group, int Position, long CardId, long Atk, long Hp)> rivalCards(PlayerState p, long rivalId)
		{
			long thirds = versusTeams.Where(t => t != p.Versus.Team).ToList().IndexOf(rivalId - 900000) + 1;
			var list = new List<(int, int, long, long, long)>();
			PlayerState rival = state.Find(rivalId);
			List<CardState> cards = rival == null ? null : rival.Versus.EventUnit.Values.Where(id => id != 0).Select(id => rival.Cards.First(c => c.UserCardId == id)).ToList();
			if (cards != null && cards.Count == 0) {
				cards = rival.Cards.Take(9).ToList();
			}
			List<long> ids = cards == null ? starterCards() : cards.Select(c => c.CardId).ToList();
			for (int i = 0; i < 9 && ids.Count > 0; i++) {
				long cardId = ids[i % ids.Count];
				var stats = cards == null ? (cardStats(cardId).Hp * thirds / 3, cardStats(cardId).Atk * thirds / 3) : (cards[i % cards.Count].Hp, cards[i % cards.Count].Atk);
				list.Add((i / 3 + 1, i % 3 + 1, cardId, stats.Item2, stats.Item1));
			}
			return list;
		}
	}
}
