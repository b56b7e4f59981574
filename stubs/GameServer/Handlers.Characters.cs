// Stand-in for the game server's raising-mode and mission API (server not available here): home, character select
// and detail, ornaments, private lessons and missions, answered from GameState.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// The private lessons (trainingId 1..5 lead to scenes PrivateLessonGame01..05); IngPointPerRank points a rank,
		// IngPointPerLevel a level (as m_ing_personal_level counts them; ingPoint is the total).
		const int TrainingCount = 5;
		const long IngPointPerRank = 10, IngPointPerLevel = 30, TensionPerLesson = 20, MaxTension = 100;
		// A character at full tension asks for a lesson (selfish mode) for this long from then, seconds.
		const long SelfishSeconds = 3 * 3600;
		// PrivateLessonGameScoreGauge.Rank Great; the ornament (m_ing_ornament) a lesson at that rank or better gives.
		const long RankGreat = 2, RewardOrnamentId = 1;

		// RewardType.Ornament: the reward popup of an ornament earned.
		const int RewardOrnament = 13;

		// IngMailListManager.MailType values the lessons send.
		const int MailSelfishMode = 1, MailTensionMax = 2, MailPersonalLevelUp = 3;

		long nextOrnamentId = 1, nextMissionId = 1, nextPlayId = 1, nextMailId = 1;

		partial void addCharacters()
		{
			Table["ing/home/main"] = ingHomeMain;
			Table["ing/training/main"] = ingTrainingMain;
			Table["ing/training/start"] = ingTrainingStart;
			Table["ing/training/result"] = ingTrainingResult;
			Table["ing/character/main"] = ingCharacterMain;
			Table["ing/character/ornament/setbundle"] = ingOrnamentSetBundle;
			Table["ing/character/ornament/takeoffsetbundle"] = ingOrnamentTakeoffBundle;
			Table["ing/character/ornament/set"] = ingOrnamentSet;
			Table["ing/character/ornament/takeoff"] = ingOrnamentTakeoff;
			Table["ing/character/ornament/sell"] = ingOrnamentSell;
			Table["ing/mail/main"] = ingMailMain;
			Table["ing/mail/set"] = ingMailSet;
			Table["ing/mail/setbundle"] = ingMailSetBundle;
			Table["mission/main"] = missionMain;
			Table["mission/result"] = missionResult;
			// Login carries the player's ornaments.
			Func<ApiRequest, JsonObject> login = Table["login"];
			Table["login"] = r => {
				JsonObject res = login(r);
				PlayerState p = authenticate(r, r.Pid);
				res["userOrnamentList"] = new JsonArray(p.Ornaments.Select(userOrnament).ToArray());
				return res;
			};
			// MyPage's ING button opens the home when mypage carries the raising mode's status (ResMyPage.ingInfo).
			Func<ApiRequest, JsonObject> myPage = Table["mypage"];
			Table["mypage"] = r => {
				JsonObject res = myPage(r);
				PlayerState p = authenticate(r, r.Pid);
				JsonObject ing = ingStatus(ingCharacters(p));
				ing["ticketNum"] = p.LessonTickets;
				ing["isLessonTime"] = false;
				ing["mailNum"] = p.IngMails.Count(m => m.Unread);
				res["ingInfo"] = ing;
				return res;
			};
		}

		// ing/home/main (ResIngHomeMain): the characters of the player's cards, the lessons, the level status.
		JsonObject ingHomeMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var chars = ingCharacters(p);
			return ingBase(p, new JsonObject {
				["pcInfo"] = new JsonObject { ["satisfactionRate"] = 0, ["score"] = 0, ["isFull"] = false, ["placeName"] = string.Empty, ["audienceNum"] = 0, ["placeId"] = 0 },
				["hasPresent"] = p.Presents.Count > 0,
				["mailList"] = mailList(p),
				["characterInfoList"] = new JsonArray(chars.Select(ingCharacter).ToArray()),
				["lessonInfoList"] = new JsonArray(chars.Where(selfish).Select(c => (JsonNode)new JsonObject {
					["character"] = ingCharacter(c), ["startTime"] = c.SelfishStart, ["endTime"] = c.SelfishEnd,
				}).ToArray()),
				["trainingList"] = trainingList(),
				["ingStatus"] = ingStatus(chars),
				["newMailNum"] = p.IngMails.Count(m => m.Unread),
				["backgroundFileName"] = string.Empty,
				["presentFileName"] = string.Empty,
				["currentTime"] = now,
			});
		}

		// ing/training/main (ResIngTrainingMain): the character list of the select screen.
		JsonObject ingTrainingMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var chars = ingCharacters(p);
			return ingBase(p, new JsonObject {
				["ingStatus"] = ingStatus(chars),
				["userItem"] = new JsonObject { ["itemId"] = 0, ["itemNum"] = 0 },
				["characterList"] = new JsonArray(chars.Select(ingCharacter).ToArray()),
				["trainingList"] = trainingList(),
			});
		}

		// ing/character/main (ResIngCharacterMain): one character, the ornaments it wears.
		JsonObject ingCharacterMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var chars = ingCharacters(p);
			IngCharacterState c = findIngCharacter(p, r.GetLong("characterId"));
			return ingBase(p, new JsonObject {
				["character"] = ingCharacter(c),
				["ing"] = ingStatus(chars),
				["ornamentList"] = new JsonArray(p.Ornaments.Where(o => o.CharacterId == c.CharacterId).Select(userOrnament).ToArray()),
				["trainingList"] = trainingList(),
				["isNewMail"] = p.IngMails.Any(m => m.Unread && m.CharacterId == c.CharacterId),
			});
		}

		// ing/training/start (ResIngTrainingStart): a play of one lesson by one character, for a lesson ticket (the lesson
		// a character asks for is free and ends its selfish mode).
		JsonObject ingTrainingStart(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			IngCharacterState c = findIngCharacter(p, r.GetLong("characterId"));
			long trainingId = r.GetLong("trainingId");
			if (trainingId < 1 || trainingId > TrainingCount) {
				throw new ApiError(ApiError.BadRequest, "No training " + trainingId + ".");
			}
			if (selfish(c)) {
				c.SelfishEnd = now;
			} else if (p.LessonTickets <= 0) {
				throw new ApiError(ApiError.BadRequest, "No lesson ticket.");
			} else {
				p.LessonTickets--;
			}
			var play = new TrainingPlayState { PlayId = nextPlayId++, CharacterId = c.CharacterId, TrainingId = trainingId, Difficulty = r.GetLong("difficulty") };
			p.TrainingPlays.Add(play);
			return new JsonObject { ["trainingPlayId"] = play.PlayId };
		}

		// ing/training/result (ResIngTrainingResult): the rank raises the character's points (a level each
		// IngPointPerLevel) and tension (full tension: the character asks for a lesson, with a mail); the status before
		// and after goes back; a Great or better rank gives an ornament (RewardOrnamentId), shown in a reward popup. A
		// play id the server did not start (the debug path sends -1) counts as a new play.
		JsonObject ingTrainingResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			IngCharacterState c = findIngCharacter(p, r.GetLong("characterId"));
			long playId = r.GetLong("trainingPlayId");
			TrainingPlayState play = p.TrainingPlays.FirstOrDefault(x => x.PlayId == playId);
			if (play == null) {
				play = new TrainingPlayState { PlayId = nextPlayId++, CharacterId = c.CharacterId, TrainingId = r.GetLong("trainingId"), Difficulty = r.GetLong("difficulty") };
				p.TrainingPlays.Add(play);
			}
			if (play.Finished) {
				throw new ApiError(ApiError.BadRequest, "Play " + playId + " is over.");
			}
			play.Finished = true;
			play.Rank = r.GetLong("trainingResult");
			play.Score = r.GetLong("score");
			var before = ingLessonStatus(c);
			long levelBefore = c.IngLevel;
			c.IngPoint += IngPointPerRank * Math.Max(1, play.Rank) * Math.Max(1, play.Difficulty);
			c.IngLevel = 1 + c.IngPoint / IngPointPerLevel;
			c.Tension = Math.Min(MaxTension, c.Tension + TensionPerLesson);
			if (c.IngLevel > levelBefore) {
				addMail(p, c, MailPersonalLevelUp, "Level " + c.IngLevel, "Thank you for the lessons! I reached level " + c.IngLevel + ".");
			}
			if (c.Tension >= MaxTension && before["tension"].GetValue<long>() < MaxTension) {
				addMail(p, c, MailTensionMax, "Fired up", "I feel I can do anything today!");
				c.SelfishStart = now;
				c.SelfishEnd = now + SelfishSeconds;
				IngMailState ask = addMail(p, c, MailSelfishMode, "A lesson, please", "Could we have a lesson together? It is on me.");
				ask.SelfishStart = c.SelfishStart;
				ask.SelfishEnd = c.SelfishEnd;
			}
			var ornaments = new JsonArray();
			var rewards = new JsonArray();
			if (play.Rank >= RankGreat) {
				var o = new OrnamentState { UserOrnamentId = nextOrnamentId++, OrnamentId = RewardOrnamentId };
				p.Ornaments.Add(o);
				ornaments.Add(userOrnament(o));
				rewards.Add(new JsonObject {
					["title"] = "Lesson reward",
					["description"] = "An ornament for a fine lesson.",
					["rewardList"] = new JsonArray(new JsonObject { ["rewardType"] = RewardOrnament, ["rewardId"] = o.OrnamentId, ["rewardNum"] = 1, ["isSell"] = false }),
				});
			}
			return new JsonObject {
				["ingStatusForTrainingResultList"] = new JsonArray(before, ingLessonStatus(c)),
				["rewardPopupList"] = rewards,
				["isIngLevelUp"] = c.IngLevel > levelBefore,
				["userOrnamentList"] = ornaments,
			};
		}

		// ing/character/ornament/setbundle (ResIngCharacterOrnamentSetbundle): c[characterId]="id,id,...": each
		// named character wears those ornaments in slot order (up to its slots); all others come off first.
		JsonObject ingOrnamentSetBundle(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			p.Ornaments.ForEach(takeOff);
			foreach (var pair in r.GetDict("c")) {
				IngCharacterState c = findIngCharacter(p, long.Parse(pair.Key, System.Globalization.CultureInfo.InvariantCulture));
				long slot = 0;
				foreach (string id in pair.Value.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
					OrnamentState o = p.Ornaments.FirstOrDefault(x => x.UserOrnamentId.ToString() == id.Trim());
					if (o == null || slot >= c.Slot) {
						continue;
					}
					o.CharacterId = c.CharacterId;
					o.SlotPosition = slot++;
					o.EquipmentCount++;
				}
			}
			return new JsonObject { ["userOrnamentList"] = new JsonArray(p.Ornaments.Select(userOrnament).ToArray()) };
		}

		// ing/character/ornament/takeoffsetbundle: takes off the named ornaments (none breaks here).
		JsonObject ingOrnamentTakeoffBundle(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var ids = r.GetLongList("userOrnamentIds");
			p.Ornaments.Where(o => ids.Contains(o.UserOrnamentId)).ToList().ForEach(takeOff);
			return new JsonObject { ["brokenOrnamentList"] = new JsonArray() };
		}

		// ing/character/ornament/set (ResIngCharacterOrnamentSet): the character characterId wears the ornament
		// userOrnamentId in its open slot `slot` (from 0, below its slot count), leaving where it was worn before; the
		// ornament the slot held comes off (changeOrnamentList). None breaks here (brokenOrnament -1).
		JsonObject ingOrnamentSet(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			IngCharacterState c = findIngCharacter(p, r.GetLong("characterId"));
			long slot = r.GetLong("slot");
			OrnamentState o = p.Ornaments.FirstOrDefault(x => x.UserOrnamentId == r.GetLong("userOrnamentId"));
			if (o == null) {
				throw new ApiError(ApiError.BadRequest, "No ornament " + r.GetLong("userOrnamentId") + ".");
			}
			if (slot < 0 || slot >= c.Slot) {
				throw new ApiError(ApiError.BadRequest, "Slot " + slot + " is not open.");
			}
			var changed = p.Ornaments.Where(x => x != o && x.CharacterId == c.CharacterId && x.SlotPosition == slot).ToList();
			changed.ForEach(takeOff);
			o.CharacterId = c.CharacterId;
			o.SlotPosition = slot;
			o.EquipmentCount++;
			return new JsonObject {
				["ornamentList"] = new JsonArray(userOrnament(o)),
				["brokenOrnament"] = -1,
				["changeOrnamentList"] = new JsonArray(changed.Select(userOrnament).ToArray()),
			};
		}

		// ing/character/ornament/takeoff (ResIngCharacterOrnamentTakeoff): the ornament the character characterId wears
		// in slot `slot` comes off (none breaks here: brokenOrnament -1).
		JsonObject ingOrnamentTakeoff(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			long characterId = r.GetLong("characterId"), slot = r.GetLong("slot");
			OrnamentState o = p.Ornaments.FirstOrDefault(x => x.CharacterId == characterId && characterId != 0 && x.SlotPosition == slot);
			if (o == null) {
				throw new ApiError(ApiError.BadRequest, "Character " + characterId + " wears no ornament in slot " + slot + ".");
			}
			takeOff(o);
			return new JsonObject { ["brokenOrnament"] = -1 };
		}

		// ing/character/ornament/sell (ResIngCharacterOrnamentSell): sells the ornaments userOrnamentIds[] (none worn)
		// for their m_ing_ornament sell_num, paid as its sell_type says (RewardType: seventh points, else money).
		JsonObject ingOrnamentSell(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var sold = r.GetLongList("userOrnamentIds").Distinct().Select(id => p.Ornaments.FirstOrDefault(o => o.UserOrnamentId == id)).ToList();
			if (sold.Count == 0 || sold.Any(o => o == null)) {
				throw new ApiError(ApiError.BadRequest, "An ornament to sell is not the player's.");
			}
			if (sold.Any(o => o.CharacterId != 0)) {
				throw new ApiError(ApiError.BadRequest, "A worn ornament can't be sold.");
			}
			foreach (OrnamentState o in sold) {
				var row = masterRows("SELECT sell_type, sell_num FROM m_ing_ornament WHERE id = $id", ("$id", o.OrnamentId)).FirstOrDefault();
				long num = row == null ? 0 : toLong(row[1]);
				if (row != null && toLong(row[0]) == RewardSeventhPoint) {
					p.SeventhPoint += num;
				} else {
					p.Money += num;
				}
				p.Ornaments.Remove(o);
			}
			return new JsonObject { ["userStatus"] = new JsonObject { ["money"] = p.Money, ["seventhPoint"] = p.SeventhPoint } };
		}

		// ing/mail/main (ResIngMailMain): the mail the characters sent, newest first.
		JsonObject ingMailMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return new JsonObject {
				["mailList"] = mailList(p),
				["mailMax"] = MailMax,
				["selfishMailList"] = new JsonArray(p.IngMails.Where(m => m.Type == MailSelfishMode).Select(m => (JsonNode)m.MailId).ToArray()),
				["tensionMailList"] = new JsonArray(p.IngMails.Where(m => m.Type == MailTensionMax).Select(m => (JsonNode)m.MailId).ToArray()),
				["ingPointMailList"] = new JsonArray(p.IngMails.Where(m => m.Type == MailPersonalLevelUp).Select(m => (JsonNode)m.MailId).ToArray()),
			};
		}

		// ing/mail/set (ResIngMailSet): one mail read (unread=0) or not, guarded from deletion or not.
		JsonObject ingMailSet(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			IngMailState mail = p.IngMails.FirstOrDefault(m => m.MailId == r.GetLong("mailId"));
			if (mail == null) {
				throw new ApiError(ApiError.BadRequest, "No mail " + r.GetLong("mailId") + ".");
			}
			mail.Unread = r.GetLong("unread") != 0;
			mail.Guard = r.GetLong("guard") != 0;
			return new JsonObject { ["mailList"] = mailList(p) };
		}

		// ing/mail/setbundle (ResIngMailSetbundle): several mails read (unread=0) or not.
		JsonObject ingMailSetBundle(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var ids = r.GetLongList("mailId");
			bool unread = r.GetLong("unread") != 0;
			p.IngMails.Where(m => ids.Contains(m.MailId)).ToList().ForEach(m => m.Unread = unread);
			return new JsonObject { ["mailList"] = mailList(p) };
		}

		// mission/main (ResMissionMain): the player's missions by category, with progress read from the state.
		JsonObject missionMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var list = missions(p);
			return new JsonObject {
				["missionList"] = new JsonArray(list.GroupBy(m => m.Category).OrderBy(g => g.Key).Select(g => (JsonNode)new JsonObject {
					["category"] = g.Key,
					["description"] = g.Key == 1 ? "Everyday missions" : "Player goals",
					["bannerPath"] = string.Empty,
					["userMissionList"] = new JsonArray(g.Select(userMission).ToArray()),
				}).ToArray()),
			};
		}

		// mission/result (ResMissionResult): gives the rewards of the named missions that are achieved and not yet
		// received, into the present box (the answer carries no status for the game to take them from).
		JsonObject missionResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var ids = r.GetLongList("userMissionId");
			int received = 0;
			foreach (MissionState m in missions(p).Where(m => ids.Contains(m.UserMissionId) && m.AchievementNum >= m.TargetNum && !m.Received)) {
				state.AddPresent(p, m.RewardType, m.RewardId, m.RewardNum, m.Description);
				m.Received = true;
				received++;
			}
			return new JsonObject {
				["message"] = received > 0 ? received + " mission reward(s) sent to the present box." : "No reward to receive.",
				["receiveFlag"] = received > 0,
			};
		}

		// The player's raising-mode characters: one a character of its cards, made on first use.
		List<IngCharacterState> ingCharacters(PlayerState p)
		{
			if (p.IngCharacters.Count == 0 && server.Master != null) {
				foreach (long id in p.Cards.Select(c => server.Master.CharacterOf(c.CardId)).Where(id => id > 0).Distinct()) {
					p.IngCharacters.Add(new IngCharacterState { CharacterId = id });
				}
			}
			return p.IngCharacters;
		}

		IngCharacterState findIngCharacter(PlayerState p, long characterId)
		{
			IngCharacterState c = ingCharacters(p).FirstOrDefault(x => x.CharacterId == characterId);
			if (c == null) {
				throw new ApiError(ApiError.BadRequest, "No character " + characterId + ".");
			}
			return c;
		}

		// The missions every player has: one done at once (opening the screen), a lesson and a level goal.
		List<MissionState> missions(PlayerState p)
		{
			if (p.Missions.Count == 0) {
				p.Missions.Add(new MissionState { MissionId = 1, Category = 1, Description = "Open the mission list", TargetNum = 1, RewardType = RewardMoney, RewardNum = 1000 });
				p.Missions.Add(new MissionState { MissionId = 2, Category = 1, Description = "Finish a private lesson", TargetNum = 1, RewardType = RewardFriendPoint, RewardNum = 100 });
				p.Missions.Add(new MissionState { MissionId = 3, Category = 2, Description = "Reach player level 5", TargetNum = 5, RewardType = RewardSeventhCoin, RewardNum = 10 });
				p.Missions.ForEach(m => m.UserMissionId = nextMissionId++);
			}
			foreach (MissionState m in p.Missions) {
				long progress = m.MissionId == 1 ? 1 : m.MissionId == 2 ? p.TrainingPlays.Count(x => x.Finished) : p.Level;
				m.AchievementNum = Math.Min(m.TargetNum, progress);
			}
			return p.Missions;
		}

		// The mail kept (the oldest unguarded mail beyond it is dropped).
		const int MailMax = 50;

		IngMailState addMail(PlayerState p, IngCharacterState c, int type, string subject, string body)
		{
			var mail = new IngMailState { MailId = nextMailId++, CharacterId = c.CharacterId, Type = type, Subject = subject, Body = body, ReceiveTime = now };
			p.IngMails.Add(mail);
			IngMailState oldest = p.IngMails.Count > MailMax ? p.IngMails.FirstOrDefault(m => !m.Guard) : null;
			if (oldest != null) {
				p.IngMails.Remove(oldest);
			}
			return mail;
		}

		static JsonArray mailList(PlayerState p)
		{
			return new JsonArray(p.IngMails.OrderByDescending(m => m.ReceiveTime).ThenByDescending(m => m.MailId).Select(m => (JsonNode)new JsonObject {
				["mailId"] = m.MailId,
				["characterId"] = m.CharacterId,
				["subject"] = m.Subject,
				["body"] = m.Body,
				["selfishStartTime"] = m.SelfishStart,
				["selfishEndTime"] = m.SelfishEnd,
				["type"] = m.Type,
				["unread"] = m.Unread,
				["guard"] = m.Guard,
				["recieveTime"] = m.ReceiveTime,
			}).ToArray());
		}

		static void takeOff(OrnamentState o)
		{
			o.CharacterId = 0;
			o.SlotPosition = -1;
		}

		static JsonObject ingBase(PlayerState p, JsonObject res)
		{
			res["ticketNum"] = p.LessonTickets;
			res["slotReleaseIdList"] = new JsonArray();
			return res;
		}

		JsonNode ingCharacter(IngCharacterState c)
		{
			return new JsonObject {
				["characterId"] = c.CharacterId,
				["ingLevel"] = c.IngLevel,
				["tension"] = c.Tension,
				["ingPoint"] = c.IngPoint,
				["selfishMode"] = selfish(c),
				["canLesson"] = true,
				["slot"] = c.Slot,
				["isLock"] = false,
			};
		}

		bool selfish(IngCharacterState c)
		{
			return c.SelfishStart <= now && now < c.SelfishEnd;
		}

		static JsonNode ingLessonStatus(IngCharacterState c)
		{
			return new JsonObject { ["ingLevel"] = c.IngLevel, ["ingPoint"] = c.IngPoint, ["tension"] = c.Tension };
		}

		static JsonObject ingStatus(List<IngCharacterState> chars)
		{
			long points = chars.Sum(c => c.IngPoint);
			return new JsonObject {
				["ingTotalLevel"] = chars.Sum(c => c.IngLevel),
				["isLevelMax"] = false,
				["nextLevelRate"] = (float)(points % IngPointPerLevel) / IngPointPerLevel,
				["nextRewardList"] = new JsonArray(),
			};
		}

		// The private lessons of the master (m_ing_private_lesson), those not open yet locked.
		JsonArray trainingList()
		{
			var list = new JsonArray();
			foreach (var row in masterRows("SELECT lesson_id, name, type_id, is_lock, rule_num FROM m_ing_private_lesson ORDER BY lesson_id")) {
				list.Add(new JsonObject { ["trainingId"] = toLong(row[0]), ["name"] = row[1] as string ?? string.Empty, ["typeId"] = toLong(row[2]), ["isLock"] = toLong(row[3]) != 0, ["ruleNum"] = toLong(row[4]) });
			}
			return list;
		}

		static JsonNode userOrnament(OrnamentState o)
		{
			return new JsonObject {
				["ornamentId"] = o.OrnamentId,
				["userOrnamentId"] = o.UserOrnamentId,
				["equipmentCount"] = o.EquipmentCount,
				["slotPosition"] = o.SlotPosition,
				["characterId"] = o.CharacterId,
			};
		}

		static JsonNode userMission(MissionState m)
		{
			return new JsonObject {
				["missionId"] = m.MissionId,
				["userMissionId"] = m.UserMissionId,
				["description"] = m.Description,
				["achievementNum"] = m.AchievementNum,
				["targetNum"] = m.TargetNum,
				["achieved"] = m.AchievementNum >= m.TargetNum,
				["rewardReceived"] = m.Received,
				["rewardType"] = m.RewardType,
				["rewardId"] = m.RewardId,
				["rewardNum"] = m.RewardNum,
				["sceneName"] = string.Empty,
				["rewards"] = new JsonArray(new JsonObject { ["id"] = m.UserMissionId, ["reward_group_id"] = 0, ["reward_type"] = m.RewardType, ["reward_id"] = m.RewardId, ["reward_num"] = m.RewardNum, ["rewardExp"] = 0, ["rewardMoney"] = 0 }),
			};
		}
	}
}
