// Stand-in for the game server's API handlers of the event, profile, option and friend screens (server not available
// here): the team event (jack/*), player/main, option/result, player/comment/result, friend/* and greeting/*.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	// The team event: three teams fight over the sites of one map (master m_jack_site / m_jack_line); a site belongs to
	// the team that won it last. Times are unix seconds; they are set when the event is first asked for (Begin).
	public class JackEventState
	{
		public long BattleStartTime, EndTime, RoundId = 1, MaxRoundId = 3, Period = 1, BossStartTime, BossEndTime;
		public long UseCharisma = 5, BossUseCharisma = 10, PointWin = 100, PointLose = 10, ChangeMoney = 1000;
		// site id -> (team holding it now, team that held it before the last change).
		public readonly Dictionary<long, (long Now, long Prev)> Sites = new Dictionary<long, (long, long)>();
		public readonly Dictionary<long, long> BossPoints = new Dictionary<long, long>();
		// The rounds over so far, each team's score at each one's end (team id -> score): RoundId is the next.
		public readonly List<Dictionary<long, long>> RoundScores = new List<Dictionary<long, long>>();

		public bool Begun { get { return EndTime != 0; } }

		// The battles' time is split evenly into the rounds: when round (1 to MaxRoundId) ends; the last ends the event.
		public long RoundEnd(long round)
		{
			return BattleStartTime + round * (EndTime - BattleStartTime) / MaxRoundId;
		}

		// The event starts with its battles under way and runs for a week; the boss site is open for the first hour.
		// (Set the times back or forth to see entry time or the end.)
		public void Begin(long now, IEnumerable<(long Site, long Type)> sites)
		{
			BattleStartTime = now - 60;
			EndTime = now + 7 * 86400;
			BossStartTime = now - 60;
			BossEndTime = now + 3600;
			long home = 0;
			foreach (var s in sites) {
				// Home sites (type 0) belong to teams 1, 2, 3 in order; the others start unheld.
				long team = s.Type == 0 ? ++home : 0;
				Sites[s.Site] = (team, team);
			}
		}

		// 0 Closed, 1 entry time (not entered), 2 entry time (entered), 3 open (not entered), 4 open (entered).
		public int Status(long now, bool entered)
		{
			if (!Begun || now >= EndTime) {
				return 0;
			}
			if (now < BattleStartTime) {
				return entered ? 2 : 1;
			}
			return entered ? 4 : 3;
		}
	}

	public class FriendRequestState
	{
		public long Id, From, To;
	}

	public class GreetingState
	{
		public long Id, From, To, Time;
		public string Comment;
	}

	// Who is friends with whom, the friend requests on their way, and the comments left on profiles.
	public class FriendBook
	{
		public const int NoRelation = 0, Friend = 1, Requesting = 2, Receiving = 3;
		public long NextId = 1;
		public readonly List<(long A, long B)> Pairs = new List<(long, long)>();
		public readonly List<FriendRequestState> Requests = new List<FriendRequestState>();
		public readonly List<GreetingState> Greetings = new List<GreetingState>();

		public IEnumerable<long> FriendsOf(long id)
		{
			return Pairs.Where(x => x.A == id || x.B == id).Select(x => x.A == id ? x.B : x.A);
		}

		public FriendRequestState Request(long from, long to)
		{
			var q = new FriendRequestState { Id = NextId++, From = from, To = to };
			Requests.Add(q);
			return q;
		}

		// The game's RelationType of other to me, and the request between them if any.
		public (int Type, long RequestId) Relation(long me, long other)
		{
			if (FriendsOf(me).Contains(other)) {
				return (Friend, 0);
			}
			FriendRequestState q = Requests.FirstOrDefault(x => (x.From == me && x.To == other) || (x.From == other && x.To == me));
			return q == null ? (NoRelation, 0) : (q.From == me ? Requesting : Receiving, q.Id);
		}
	}

	public partial class Handlers
	{
		const int SiteHome = 0, SiteNormal = 1, SiteBoss = 2;
		// EventInfoForMyPage.type of the events MyPage may announce (its TargetScenes: PvpTop, PerforMatchEntry,
		// NextNumberLiveTop, JackTop).
		const int EventTypePvp = 1, EventTypeTeamBattle = 4, EventTypeNextNumber = 6, EventTypeJack = 7;

		partial void addEvents()
		{
			Table["player/main"] = playerMain;
			Table["player/comment/result"] = playerComment;
			Table["option/result"] = optionResult;
			Table["friend/list"] = friendList;
			Table["friend/search"] = friendSearch;
			Table["friend/request/result"] = friendRequest;
			Table["friend/request/cancel"] = r => friendAnswer(r, true, false);
			Table["friend/notice/consent"] = r => friendAnswer(r, false, true);
			Table["friend/notice/refusal"] = r => friendAnswer(r, false, false);
			Table["friend/release"] = friendRelease;
			Table["greeting/result"] = greeting;
			Table["greeting/history"] = greetingHistory;
			Table["greeting/comment/delete"] = greetingDelete;
			Table["mypage/information"] = newInformation;
			Table["jack/top"] = jackTop;
			Table["jack/characterselect"] = jackCharacterSelect;
			Table["jack/map"] = jackMap;
			Table["jack/map/detail"] = jackMapDetail;
			Table["jack/battle/user/preparation"] = r => jackPreparation(r, false);
			Table["jack/battle/boss/preparation"] = r => jackPreparation(r, true);
			Table["jack/battle/user/change"] = jackUserChange;
			Table["jack/item"] = jackItem;
			Table["jack/battle/user/result"] = r => jackResult(r, false);
			Table["jack/battle/boss/result"] = r => jackResult(r, true);
			// MyPage's event button leads to the running event when mypage carries it (ResMyPage.eventInfo): the one the
			// server's EventType setting names, with its end and the player's energy for it.
			Func<ApiRequest, JsonObject> myPage = Table["mypage"];
			Table["mypage"] = r => {
				JsonObject res = myPage(r);
				PlayerState p = authenticate(r, r.Pid);
				(long End, JsonObject Cp)? e = null;
				switch (server.EventType) {
				case EventTypePvp:
					e = (now + 6 * 86400, pvpEventCp(p));
					break;
				case EventTypeTeamBattle:
					e = (now + 6 * 86400, teamBattleEventCp(p));
					break;
				case EventTypeNextNumber:
					var cp = (JsonObject)nextNumberStatus(p)["eventCp"].DeepClone();
					cp["recoverySecond"] = NextNumberCpRecoverySecond;
					e = ((long)nextNumberInfo()["endTime"], cp);
					break;
				case EventTypeJack:
					if (jack().Status(now, p.JackTeamId != 0) != 0) {
						e = (state.Jack.EndTime, jackBoost(p));
					}
					break;
				}
				if (e != null) {
					res["eventInfo"] = new JsonObject {
						["type"] = server.EventType, ["imgPath"] = "event_banner_" + server.EventType + ".png", ["url"] = string.Empty,
						["endTime"] = e.Value.End, ["eventCp"] = e.Value.Cp,
					};
				}
				return res;
			};
		}

		// player/main (ResPlayerInfo): the profile of the player named by userId (the caller's own when it is theirs).
		JsonObject playerMain(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			PlayerState p = state.Find(r.GetLong("userId", me.Id));
			if (p == null) {
				throw new ApiError(ApiError.NotFound, "No player " + r.Get("userId") + ".");
			}
			normalizeStamina(p);
			var relation = state.Friends.Relation(me.Id, p.Id);
			UnitState main = p.Units.FirstOrDefault(u => (u.Flags & 1) != 0) ?? p.Units.FirstOrDefault();
			var cards = new JsonArray();
			if (main != null) {
				foreach (var slot in main.Slots.Where(s => s.Value != 0)) {
					CardState c = p.Cards.FirstOrDefault(x => x.UserCardId == slot.Value);
					if (c != null) {
						cards.Add(new JsonObject {
							["userCardId"] = c.UserCardId, ["cardId"] = c.CardId, ["hp"] = c.Hp, ["atk"] = c.Atk,
							["group"] = slot.Key.Group, ["position"] = slot.Key.Position, ["level"] = c.Level, ["levelMax"] = c.Level,
							["exp"] = c.Exp, ["intimatePoint"] = c.IntimatePoint,
						});
					}
				}
			}
			return new JsonObject {
				["userStatus"] = new JsonObject {
					["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime,
					["userId"] = p.Id, ["userName"] = p.Name, ["level"] = p.Level, ["ingTotalLevel"] = 0,
					["nextLvExp"] = 0, ["ingNextLvExp"] = 0, ["userTypeId"] = p.TypeId, ["friendCount"] = state.Friends.FriendsOf(p.Id).Count(),
					["profileCardId"] = p.ProfileCardId, ["userCode"] = p.UserCode, ["lastLoginTime"] = now,
					["comment"] = p.Comment ?? string.Empty, ["relationType"] = relation.Type, ["friendRequestId"] = relation.RequestId,
				},
				["userAppealUnit"] = new JsonObject { ["unitName"] = main == null ? string.Empty : main.Name, ["unitCardList"] = cards },
				["userRecord"] = new JsonObject {
					["liveStageDifficulties"] = liveRecords(p), ["maxMusicCount"] = 0, ["scoutClearCount"] = 0, ["maxScoutCount"] = 0,
					["legendClearCount"] = 0, ["maxLegendCount"] = 0, ["userLibraryCount"] = p.Cards.Select(c => c.CardId).Distinct().Count(),
				},
			};
		}

		// The player's record a difficulty (easy, normal, hard): best score and combo of the finished lives, lives cleared.
		JsonArray liveRecords(PlayerState p)
		{
			var charts = liveCharts();
			var records = new JsonArray();
			for (long difficulty = 1; difficulty <= 3; difficulty++) {
				var plays = p.Lives.Where(l => l.Finished && charts.TryGetValue(l.ChartId, out var c) && c.Difficulty == difficulty).ToList();
				records.Add(new JsonObject {
					["score"] = plays.Select(l => l.Score).DefaultIfEmpty(0).Max(), ["combo"] = plays.Select(l => l.MaxCombo).DefaultIfEmpty(0).Max(),
					["clear"] = plays.Count,
				});
			}
			return records;
		}

		// player/comment/result (ResPlayerCommentEdit): the profile comment.
		JsonObject playerComment(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			string comment = r.Get("comment", string.Empty);
			if (comment.Length > 30) {
				throw new ApiError(ApiError.BadRequest, "The comment is too long.");
			}
			p.Comment = comment;
			return new JsonObject();
		}

		// option/result (ResOption): the player's name and the notification settings the server keeps.
		JsonObject optionResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			string name = r.Get("userName", string.Empty).Trim();
			if (name.Length == 0) {
				throw new ApiError(ApiError.BadRequest, "The name is empty.");
			}
			p.Name = name;
			p.RaidRequest = r.GetLong("raidRequest") != 0;
			p.PrivateLesson = r.GetLong("privateLesson") != 0;
			p.Greeting = r.GetLong("greeting") != 0;
			p.GachaChanceVariation = r.GetLong("gachaChanceVariation") != 0;
			return new JsonObject();
		}

		// A player as the friend lists show one.
		JsonObject friendEntry(PlayerState p, long requestId)
		{
			return new JsonObject {
				["userId"] = p.Id, ["userName"] = p.Name, ["level"] = p.Level, ["profileCardId"] = p.ProfileCardId,
				["lastLoginTime"] = now, ["comment"] = p.Comment ?? string.Empty, ["friendRequestId"] = requestId,
			};
		}

		// friend/list (ResFriend): friends, the requests sent, and those received.
		JsonObject friendList(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			FriendBook book = state.Friends;
			return new JsonObject {
				["friendList"] = new JsonArray(book.FriendsOf(me.Id).Select(id => (JsonNode)friendEntry(state.Find(id), 0)).ToArray()),
				["requestList"] = new JsonArray(book.Requests.Where(q => q.From == me.Id).Select(q => (JsonNode)friendEntry(opponent(q.To), q.Id)).ToArray()),
				["noticeList"] = new JsonArray(book.Requests.Where(q => q.To == me.Id).Select(q => (JsonNode)friendEntry(state.Find(q.From), q.Id)).ToArray()),
			};
		}

		// friend/search (ResFriendSearch): other players whose user code is searchParam or whose name holds it (all of
		// them when it is empty), ten a page, with the relation to the caller.
		JsonObject friendSearch(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			string word = r.Get("searchParam", string.Empty).Trim();
			int page = (int)Math.Max(0, r.GetLong("page"));
			var found = state.Players
				.Where(p => p.Id != me.Id && p.SetupComplete && (word.Length == 0 || p.UserCode == word || p.Name.Contains(word, StringComparison.OrdinalIgnoreCase)))
				.Skip(page * 10).Take(10)
				.Select(p => {
					var relation = state.Friends.Relation(me.Id, p.Id);
					JsonObject o = friendEntry(p, relation.RequestId);
					o["relationType"] = relation.Type;
					return (JsonNode)o;
				});
			return new JsonObject { ["searchList"] = new JsonArray(found.ToArray()) };
		}

		// friend/request/result (ResFriendRequest): requests to the players in userId[] (the computer players met as
		// live guests too), while both have room.
		JsonObject friendRequest(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			var sent = new JsonArray();
			foreach (long id in r.GetLongList("userId").Distinct()) {
				PlayerState to = opponent(id);
				if (to == null || to.Id == me.Id || state.Friends.Relation(me.Id, id).Type != FriendBook.NoRelation) {
					throw new ApiError(ApiError.BadRequest, "No request can go to player " + id + ".");
				}
				if (state.Friends.FriendsOf(me.Id).Count() >= friendLimit(me) || state.Friends.FriendsOf(id).Count() >= friendLimit(to)) {
					throw new ApiError(ApiError.BadRequest, "The friend list is full.");
				}
				sent.Add(new JsonObject { ["userId"] = id, ["friendRequestId"] = state.Friends.Request(me.Id, id).Id });
			}
			return new JsonObject { ["requestList"] = sent };
		}

		long friendLimit(PlayerState p)
		{
			long max = server.Master == null ? 0 : server.Master.MaxFriendNum(p.Level);
			return max > 0 ? max : p.MaxFriendNum;
		}

		// friend/request/cancel, friend/notice/consent, friend/notice/refusal: the requests named in friendRequestId[]
		// (sent by the caller for a cancel, received for the others) are dropped; a consent makes friends.
		JsonObject friendAnswer(ApiRequest r, bool sentByMe, bool consent)
		{
			PlayerState me = authenticate(r, r.Pid);
			foreach (long id in r.GetLongList("friendRequestId")) {
				FriendRequestState q = state.Friends.Requests.FirstOrDefault(x => x.Id == id && (sentByMe ? x.From : x.To) == me.Id);
				if (q == null) {
					throw new ApiError(ApiError.NotFound, "No friend request " + id + ".");
				}
				state.Friends.Requests.Remove(q);
				if (consent) {
					state.Friends.Pairs.Add((q.From, q.To));
				}
			}
			return new JsonObject();
		}

		// friend/release (ResFriendRelease): ends the friendship with userId.
		JsonObject friendRelease(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			long id = r.GetLong("userId");
			if (state.Friends.Pairs.RemoveAll(x => (x.A == me.Id && x.B == id) || (x.A == id && x.B == me.Id)) == 0) {
				throw new ApiError(ApiError.NotFound, "Player " + id + " is no friend.");
			}
			normalizeStamina(me);
			return new JsonObject { ["userStatus"] = new JsonObject { ["charisma"] = me.Stamina, ["maxCharisma"] = me.MaxStamina, ["charismaRecoveryTime"] = me.StaminaTime } };
		}

		// greeting/result (ResGreeting): a comment left on userId's profile; greeting/history (ResGreetingHistory): the
		// comments left for the caller; greeting/comment/delete: drops those named in greetingHistoryId[].
		JsonObject greeting(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			// Typed text travels escaped once more (StringParam's escape).
			string comment = Uri.UnescapeDataString(r.Get("comment", string.Empty)).Trim();
			if (state.Find(r.GetLong("userId")) == null || comment.Length == 0) {
				throw new ApiError(ApiError.BadRequest, "No one to greet, or nothing said.");
			}
			state.Friends.Greetings.Add(new GreetingState { Id = state.Friends.NextId++, From = me.Id, To = r.GetLong("userId"), Comment = comment, Time = now });
			return new JsonObject();
		}

		JsonObject greetingHistory(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			return new JsonObject {
				["historyList"] = new JsonArray(state.Friends.Greetings.Where(g => g.To == me.Id).OrderByDescending(g => g.Id).Select(g => {
					PlayerState from = state.Find(g.From);
					return (JsonNode)new JsonObject {
						["userId"] = g.From, ["userName"] = from.Name, ["comment"] = g.Comment, ["profileCardId"] = from.ProfileCardId, ["greetingHistoryId"] = g.Id,
						["greetingDate"] = DateTimeOffset.FromUnixTimeSeconds(g.Time).ToLocalTime().ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture),
					};
				}).ToArray()),
			};
		}

		// The news rows of MyPage's information popup (its prefab's buttons: one more stands for "see more").
		const int InformationRows = 4;

		// mypage/information (ResNewInformation): what came for the player: the friend requests waiting for its answer
		// (NewInformationPopup.Type.FriendApproval), then the comments left on its profile (Greeting) and the user battles
		// fought against it (Battle) since it last looked, newest first, each with the other player's name; past the
		// popup's rows, seesMore.
		JsonObject newInformation(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			var news = state.Friends.Requests.Where(q => q.To == me.Id).Select(q => (Type: NewInformationPopup.Type.FriendApproval, From: q.From, Time: long.MaxValue))
				.Concat(state.Friends.Greetings.Where(g => g.To == me.Id && g.Time > me.InformationSeenTime).Select(g => (Type: NewInformationPopup.Type.Greeting, From: g.From, Time: g.Time)))
				.Concat(me.BattleLog.Where(b => b.BattleType == 2 && b.Time > me.InformationSeenTime).Select(b => (Type: NewInformationPopup.Type.Battle, From: b.EnemyId, Time: b.Time)))
				.OrderByDescending(x => x.Time).ToList();
			me.InformationSeenTime = now;
			return new JsonObject {
				["informationList"] = new JsonArray(news.Take(InformationRows).Select(x => (JsonNode)new JsonObject {
					["infoType"] = (long)x.Type, ["infoParam"] = state.Find(x.From)?.Name ?? string.Empty, ["url"] = string.Empty,
				}).ToArray()),
				["seesMore"] = news.Count > InformationRows,
			};
		}

		JsonObject greetingDelete(ApiRequest r)
		{
			PlayerState me = authenticate(r, r.Pid);
			var ids = r.GetLongList("greetingHistoryId");
			state.Friends.Greetings.RemoveAll(g => g.To == me.Id && ids.Contains(g.Id));
			return new JsonObject();
		}

		// The event's sites and lines from the master database.
		List<(long Site, long Type)> jackSites()
		{
			var list = new List<(long, long)>();
			if (server.Master != null) {
				server.Master.query("SELECT site_id, type FROM m_jack_site ORDER BY site_id", x => list.Add((x.GetInt64(0), x.GetInt64(1))));
			}
			return list;
		}

		List<(long A, long B)> jackLines()
		{
			var list = new List<(long, long)>();
			if (server.Master != null) {
				server.Master.query("SELECT site_id1, site_id2 FROM m_jack_line ORDER BY line_id", x => list.Add((x.GetInt64(0), x.GetInt64(1))));
			}
			return list;
		}

		List<long> jackTeams()
		{
			var list = new List<long>();
			if (server.Master != null) {
				server.Master.query("SELECT team_id FROM m_jack_team WHERE team_id <> 0 ORDER BY team_id", x => list.Add(x.GetInt64(0)));
			}
			return list;
		}

		JackEventState jack()
		{
			JackEventState e = state.Jack;
			if (!e.Begun) {
				e.Begin(now, jackSites());
			}
			// The rounds over since the last look: each team's score at its end is kept (nothing scores without this
			// look first), and the next round is under way.
			while (e.RoundScores.Count < e.MaxRoundId && now >= e.RoundEnd(e.RoundScores.Count + 1)) {
				e.RoundScores.Add(jackTeams().ToDictionary(t => t, jackScore));
			}
			e.RoundId = Math.Min(e.MaxRoundId, e.RoundScores.Count + 1);
			return e;
		}

		// The round end's ranking (roundEndAnimation of jack/top and jack/map), shown once to each player entered: the
		// last round over, each team's score at its start and at its end.
		JsonObject jackRoundEnd(PlayerState p)
		{
			JackEventState e = jack();
			int ended = e.RoundScores.Count;
			if (p.JackTeamId == 0 || ended == 0 || p.JackRoundShown >= ended) {
				return null;
			}
			p.JackRoundShown = ended;
			var before = ended > 1 ? e.RoundScores[ended - 2] : null;
			return new JsonObject {
				["roundId"] = ended,
				["teamInfoList"] = new JsonArray(e.RoundScores[ended - 1].Select(t => (JsonNode)new JsonObject {
					["teamId"] = t.Key, ["prevScore"] = before == null ? 0 : before[t.Key], ["nowScore"] = t.Value,
				}).ToArray()),
			};
		}

		// A team may attack a site it holds or one next to a site it holds, unless the site and every neighbour are
		// held by one team (as SiteInfo.CanAttack reads it); the boss site is open to all while it is open.
		bool jackCanAttack(long siteId, long teamId, long type)
		{
			JackEventState e = jack();
			if (type == SiteBoss) {
				return e.BossEndTime != 0 && now >= e.BossStartTime && now < e.BossEndTime;
			}
			long owner = e.Sites[siteId].Now;
			var linked = jackLines().Where(l => l.A == siteId || l.B == siteId).Select(l => e.Sites[l.A == siteId ? l.B : l.A].Now).ToList();
			bool jacked = linked.All(t => t == owner || t == 0);
			return !jacked && (owner == teamId || linked.Contains(teamId));
		}

		const long JackMaxBoost = 3, JackBoostSecond = 3600;

		// The boosts now: one more each JackBoostSecond since the last came back, up to the maximum.
		void normalizeJackBoost(PlayerState p)
		{
			long gained = p.JackBoost >= JackMaxBoost ? 0 : Math.Max(0, now - p.JackBoostTime) / JackBoostSecond;
			p.JackBoost = Math.Min(JackMaxBoost, p.JackBoost + gained);
			p.JackBoostTime = p.JackBoost >= JackMaxBoost ? now : p.JackBoostTime + gained * JackBoostSecond;
		}

		JsonObject jackBoost(PlayerState p)
		{
			normalizeJackBoost(p);
			return new JsonObject { ["currentNum"] = p.JackBoost, ["maxNum"] = JackMaxBoost, ["recoveryTime"] = p.JackBoostTime, ["recoverySecond"] = JackBoostSecond };
		}

		PlayerState jackEntered(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			if (p.JackTeamId == 0 || jack().Status(now, true) != 4) {
				throw new ApiError(ApiError.BadRequest, "Not in the event, or it is not open.");
			}
			return p;
		}

		// jack/top (ResJackTop): the event's state for this player; jackUserStatus stays null until a team is chosen.
		JsonObject jackTop(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			JackEventState e = jack();
			List<long> teams = jackTeams();
			// The team the entry screen picks first: the one holding the fewest sites.
			long pickup = teams.OrderBy(t => e.Sites.Values.Count(s => s.Now == t)).ThenBy(t => t).FirstOrDefault();
			var res = new JsonObject {
				["eventStatus"] = e.Status(now, p.JackTeamId != 0),
				["backGroundName"] = server.BackgroundFile,
				["eventCommonMenu"] = new JsonObject { ["rankingUrl"] = string.Empty, ["rewardUrl"] = string.Empty, ["storyUrl"] = string.Empty, ["numRule"] = 1, ["isPrizeShopReady"] = false },
				["battleStartTime"] = e.BattleStartTime,
				["endTime"] = e.EndTime,
				["pickupTeamId"] = pickup,
			};
			if (p.JackTeamId != 0) {
				res["roundEndAnimation"] = jackRoundEnd(p);
				res["jackUserStatus"] = new JsonObject {
					["teamInfo"] = new JsonObject { ["teamId"] = p.JackTeamId, ["characterId"] = p.JackCharacterId },
					["numEventPoint"] = p.JackEventPoint,
				};
				if (now >= e.EndTime) {
					var ranking = teams.Select(t => (Team: t, Score: jackScore(t))).OrderByDescending(t => t.Score).ThenBy(t => t.Team).ToList();
					res["eventEndAnimation"] = new JsonObject {
						["ranking"] = ranking.FindIndex(t => t.Team == p.JackTeamId) + 1,
						["teamInfoList"] = new JsonArray(ranking.Select(t => (JsonNode)new JsonObject { ["teamId"] = t.Team, ["totalScore"] = t.Score }).ToArray()),
					};
				}
			}
			return res;
		}

		// A team's event points: those of its players plus its boss points.
		long jackScore(long teamId)
		{
			long boss;
			state.Jack.BossPoints.TryGetValue(teamId, out boss);
			return state.Players.Where(x => x.JackTeamId == teamId).Sum(x => x.JackEventPoint) + boss;
		}

		// jack/characterselect (ResJackCharacterSelect): entry, joining the team of the character chosen (once).
		JsonObject jackCharacterSelect(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long characterId = r.GetLong("selectCharacterId");
			long teamId = 0;
			if (server.Master != null) {
				server.Master.query("SELECT team_id FROM m_jack_character WHERE team_id <> 0 AND character_id = $id", x => teamId = x.GetInt64(0), ("$id", characterId));
			}
			if (p.JackTeamId != 0 || teamId == 0 || jack().Status(now, false) == 0) {
				throw new ApiError(ApiError.BadRequest, "Already entered, no such character, or the event is closed.");
			}
			p.JackTeamId = teamId;
			p.JackCharacterId = characterId;
			p.JackRoundShown = jack().RoundScores.Count;
			return new JsonObject();
		}

		JsonObject jackEventInfo(JackEventState e)
		{
			return new JsonObject { ["roundId"] = e.RoundId, ["period"] = e.Period };
		}

		// jack/map (ResJackMap): the sites, who holds them, each team's count and boss points, and the round's times.
		JsonObject jackMap(ApiRequest r)
		{
			PlayerState p = jackEntered(r);
			JackEventState e = jack();
			JsonObject info = jackEventInfo(e);
			info["maxRoundId"] = e.MaxRoundId;
			info["bossStartTime"] = e.BossStartTime;
			info["bossEndTime"] = e.BossEndTime;
			info["mapUpdateTime"] = now + 3600 - now % 3600;
			info["roundEndTime"] = e.RoundEnd(e.RoundId);
			info["messageInfo"] = new JsonObject { ["fileName"] = string.Empty, ["text"] = "Round " + e.RoundId + ": take the sites next to yours.", ["time"] = 5 };
			return new JsonObject {
				["siteInfoList"] = new JsonArray(e.Sites.Select(s => (JsonNode)new JsonObject {
					["siteId"] = s.Key, ["nowTeam"] = s.Value.Now, ["prevTeam"] = s.Value.Prev, ["isHeat"] = false,
				}).ToArray()),
				["teamInfoList"] = new JsonArray(jackTeams().Select(t => {
					long boss;
					e.BossPoints.TryGetValue(t, out boss);
					return (JsonNode)new JsonObject { ["teamId"] = t, ["siteNum"] = e.Sites.Values.Count(s => s.Now == t), ["bossPoint"] = boss };
				}).ToArray()),
				["boost"] = jackBoost(p),
				["eventInfo"] = info,
				["teamId"] = p.JackTeamId,
				["roundEndAnimation"] = jackRoundEnd(p),
			};
		}

		long jackSiteType(long siteId)
		{
			var site = jackSites().Where(s => s.Site == siteId).ToList();
			if (site.Count == 0) {
				throw new ApiError(ApiError.NotFound, "No site " + siteId + ".");
			}
			return site[0].Type;
		}

		// The boss's difficulties: party id (1..3) and its name.
		static readonly string[] bossDifficulties = { "NORMAL", "HARD", "EXPERT" };

		// jack/map/detail (ResJackMapDetail): a site's popularity by team, its boss battles, and the stamina a battle takes.
		JsonObject jackMapDetail(ApiRequest r)
		{
			PlayerState p = jackEntered(r);
			JackEventState e = jack();
			long siteId = r.GetLong("siteId");
			long type = jackSiteType(siteId);
			var battles = new JsonArray();
			if (type == SiteBoss) {
				for (int i = 0; i < bossDifficulties.Length; i++) {
					battles.Add(new JsonObject {
						["bossPartyId"] = i + 1, ["difficulty"] = bossDifficulties[i],
						["rewardList"] = new JsonArray(new JsonObject { ["rewardType"] = RewardMoney, ["rewardId"] = 0, ["rewardNum"] = 1000 * (i + 1), ["isSell"] = false }),
					});
				}
			}
			return new JsonObject {
				["popularList"] = new JsonArray(jackTeams().Select(t => (JsonNode)new JsonObject {
					["teamId"] = t, ["value"] = state.Players.Count(x => x.JackTeamId == t && x.JackSiteId == siteId),
				}).ToArray()),
				["battleList"] = battles,
				["eventInfo"] = jackEventInfo(e),
				["teamId"] = p.JackTeamId,
				["useCharisma"] = type == SiteBoss ? e.BossUseCharisma : e.UseCharisma,
			};
		}

		// The rival a site is fought for: a unit with a master card's stats times strength (a player's rival 3, about a
		// starting unit of three; the boss 2, 3, 4 by difficulty).
		const int JackRivalStrength = 3;

		JsonObject jackEnemyUnit(long siteId, long teamId, int strength, long change = 0)
		{
			List<long> cards = starterCards();
			long cardId = cards.Count == 0 ? 0 : cards[(int)((siteId + change) % cards.Count)];
			var stats = cardStats(cardId);
			return new JsonObject {
				["hp"] = Math.Max(1, stats.Hp) * strength, ["atk"] = Math.Max(1, stats.Atk) * strength,
				["name"] = "Rival " + siteId + (change == 0 ? string.Empty : "-" + change), ["cardId"] = cardId, ["teamId"] = teamId,
			};
		}

		// jack/battle/{user,boss}/preparation: the rivals of the site chosen (one player unit, or the boss by difficulty).
		JsonObject jackPreparation(ApiRequest r, bool boss)
		{
			PlayerState p = jackEntered(r);
			JackEventState e = jack();
			long siteId = r.GetLong("siteId");
			long type = jackSiteType(siteId);
			if ((type == SiteBoss) != boss || !jackCanAttack(siteId, p.JackTeamId, type)) {
				throw new ApiError(ApiError.BadRequest, "Site " + siteId + " cannot be attacked now.");
			}
			p.JackSiteId = siteId;
			p.JackChanges = 0;
			var enemies = new JsonArray();
			if (boss) {
				for (int i = 0; i < bossDifficulties.Length; i++) {
					enemies.Add(new JsonObject {
						["enemyUnitInfo"] = jackEnemyUnit(siteId, 0, 2 + i),
						["bossInfo"] = new JsonObject { ["bossPartyId"] = i + 1, ["difficulty"] = bossDifficulties[i], ["rewardList"] = new JsonArray() },
					});
				}
			} else {
				enemies.Add(new JsonObject {
					["enemyUnitInfo"] = jackEnemyUnit(siteId, e.Sites[siteId].Now, JackRivalStrength),
					["userInfo"] = new JsonObject {
						["winCount"] = p.JackWins, ["loseCount"] = p.JackLosses,
						["changeCondition"] = new JsonObject { ["needMoney"] = e.ChangeMoney, ["remainNum"] = JackMaxChanges },
					},
				});
			}
			normalizeStamina(p);
			return new JsonObject {
				["boost"] = jackBoost(p),
				["teamId"] = p.JackTeamId,
				["enemyInfoList"] = enemies,
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["charismaRecoveryTime"] = p.StaminaTime },
			};
		}

		const long JackMaxChanges = 3;

		// jack/battle/user/change (ResJackBattleUserChange): another rival for the site prepared, for money, a few times.
		JsonObject jackUserChange(ApiRequest r)
		{
			PlayerState p = jackEntered(r);
			JackEventState e = jack();
			if (p.JackSiteId == 0 || jackSiteType(p.JackSiteId) == SiteBoss || p.JackChanges >= JackMaxChanges || p.Money < e.ChangeMoney) {
				throw new ApiError(ApiError.BadRequest, "No rival can be changed now.");
			}
			p.Money -= e.ChangeMoney;
			p.JackChanges++;
			return new JsonObject {
				["enemyInfo"] = new JsonObject {
					["enemyUnitInfo"] = jackEnemyUnit(p.JackSiteId, e.Sites[p.JackSiteId].Now, JackRivalStrength, p.JackChanges),
					["userInfo"] = new JsonObject {
						["winCount"] = p.JackWins, ["loseCount"] = p.JackLosses,
						["changeCondition"] = new JsonObject { ["needMoney"] = e.ChangeMoney, ["remainNum"] = JackMaxChanges - p.JackChanges },
					},
				},
				["userStatus"] = new JsonObject { ["money"] = p.Money },
			};
		}

		// jack/item (ResJackUseItem): one of the item itemId is used up and the boosts are full again.
		JsonObject jackItem(ApiRequest r)
		{
			PlayerState p = jackEntered(r);
			ItemState item = p.Items.FirstOrDefault(i => i.ItemId == r.GetLong("itemId") && i.Num > 0);
			if (item == null) {
				throw new ApiError(ApiError.BadRequest, "No such item.");
			}
			item.Num--;
			p.JackBoost = JackMaxBoost;
			return new JsonObject { ["userItem"] = userItem(item), ["boost"] = jackBoost(p) };
		}

		// JackBattleGimmickMaster.EffectType: a gimmick that raises attack, or HP.
		const long JackGimmickAtk = 1, JackGimmickHp = 2;

		// A battle gimmick picked (m_jack_battle_gimmick, of the effect type asked; 0: none): its price in money and the
		// percent it raises.
		(long Money, long Percent) jackGimmick(long gimmickId, long effectType)
		{
			if (gimmickId == 0) {
				return (0, 0);
			}
			(long, long)? found = null;
			if (server.Master != null) {
				server.Master.query("SELECT use_money, effect_value FROM m_jack_battle_gimmick WHERE gimmick_id = $id AND effect_type = $type",
					x => found = (x.GetInt64(0), x.GetInt64(1)), ("$id", gimmickId), ("$type", effectType));
			}
			if (found == null) {
				throw new ApiError(ApiError.BadRequest, "No gimmick " + gimmickId + " of that kind.");
			}
			return found.Value;
		}

		// jack/battle/{user,boss}/result: the battle on the site prepared last. It takes stamina; the main unit's total
		// power against the rival's decides it; a win takes the site (a user battle) or scores boss points, and a boost
		// doubles the points gained.
		JsonObject jackResult(ApiRequest r, bool boss)
		{
			PlayerState p = jackEntered(r);
			JackEventState e = jack();
			long siteId = p.JackSiteId;
			if (siteId == 0 || (jackSiteType(siteId) == SiteBoss) != boss) {
				throw new ApiError(ApiError.BadRequest, "No battle prepared.");
			}
			long useCharisma = boss ? e.BossUseCharisma : e.UseCharisma;
			normalizeStamina(p);
			if (p.Stamina < useCharisma) {
				throw new ApiError(ApiError.BadRequest, "Not enough stamina.");
			}
			var atkGimmick = jackGimmick(r.GetLong("atkGimmickId"), JackGimmickAtk);
			var hpGimmick = jackGimmick(r.GetLong("hpGimmickId"), JackGimmickHp);
			if (p.Money < atkGimmick.Money + hpGimmick.Money) {
				throw new ApiError(ApiError.BadRequest, "Not enough money for the gimmicks.");
			}
			p.Money -= atkGimmick.Money + hpGimmick.Money;
			normalizeJackBoost(p);
			bool useBoost = r.Get("useBoost") == "true" && p.JackBoost > 0;
			p.Stamina -= useCharisma;
			if (useBoost) {
				p.JackBoost--;
			}
			int strength = boss ? 1 + (int)Math.Clamp(r.GetLong("bossPartyId", 1), 1, bossDifficulties.Length) : JackRivalStrength;
			JsonObject enemy = jackEnemyUnit(siteId, boss ? 0 : e.Sites[siteId].Now, strength, boss ? 0 : p.JackChanges);
			// Fought out as the story's battles are: the main unit against the rival's one card.
			// The gimmicks raise the unit's HP and each team's attack by their percent.
			var player = mainUnitSide(p, 100 + hpGimmick.Percent, 100 + atkGimmick.Percent);
			var rival = battleSide(new[] { (1, 1, (long)enemy["cardId"], (long)enemy["hp"], (long)enemy["atk"]) });
			var fought = fight(player, rival);
			bool win = fought.Won;
			long gained = (win ? e.PointWin : e.PointLose) * (useBoost ? 2 : 1);
			p.JackEventPoint += gained;
			if (win) {
				p.JackWins++;
				p.JackStraightWins++;
				if (boss) {
					long points;
					e.BossPoints.TryGetValue(p.JackTeamId, out points);
					e.BossPoints[p.JackTeamId] = points + 1;
				} else if (e.Sites[siteId].Now != p.JackTeamId) {
					e.Sites[siteId] = (p.JackTeamId, e.Sites[siteId].Now);
				}
			} else {
				p.JackLosses++;
				p.JackStraightWins = 0;
			}
			p.JackSiteId = 0;
			// The rewards and the status after them, as a story battle's; the wins and losses are the event's.
			JsonObject result = battleResult(p, win, 0);
			result["userStatus"]["winNum"] = p.JackWins;
			result["userStatus"]["loseNum"] = p.JackLosses;
			return new JsonObject {
				["siteId"] = siteId,
				["straightWins"] = p.JackStraightWins,
				["numEventPoint"] = p.JackEventPoint,
				["getEventPoint"] = gained,
				["battle"] = battle((string)enemy["name"], player, rival, fought.Turns, result),
				["teamId"] = p.JackTeamId,
				["boost"] = jackBoost(p),
			};
		}
	}
}
