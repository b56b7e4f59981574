// Stand-in for the game server's API handlers (server not available here): each answer is built from the request and
// the GameState, shaped like the NetworkModel.Res* model of its path, carrying what the game's callers read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Handlers
	{
		// RewardType values the game gives presents as.
		const int RewardCard = 1, RewardItem = 2, RewardMoney = 3, RewardFriendPoint = 4, RewardExp = 5, RewardSeventhCoin = 9, RewardSeventhPoint = 10;

		readonly Server server;

		public Handlers(Server server)
		{
			this.server = server;
			Table = new Dictionary<string, Func<ApiRequest, JsonObject>>(StringComparer.Ordinal) {
				{ "inspection", inspection },
				{ "setup/first", setupFirst },
				{ "setup/comp", setupComp },
				{ "login", login },
				{ "sns/get_token", snsGetToken },
				{ "inheriting/first", inheritingFirst },
				{ "inheriting/comp", inheritingComp },
				{ "setup/resource/result", resourceUpdate },
				{ "setup/voice/result", voiceDownload },
				{ "mypage", myPage },
				{ "present/main", presentMain },
				{ "present/result", presentResult },
				{ "mypage/beginnermission/result", beginnerMissionResult },
			};
			// Each group of screens adds its paths in a file of its own (Handlers.<Group>.cs).
			addAccount();
			addStory();
			addCards();
			addLessons();
			addShops();
			addLives();
			addVersus();
			addCharacters();
			addEvents();
			addTutorialMoves();
			Pages = new Dictionary<string, Func<ApiRequest, string>>(StringComparer.Ordinal) {
				{ "webview/inheriting/oauth/set", inheritPage },
			};
		}

		partial void addAccount();
		partial void addStory();
		partial void addCards();
		partial void addLessons();
		partial void addShops();
		partial void addLives();
		partial void addVersus();
		partial void addCharacters();
		partial void addEvents();

		public Dictionary<string, Func<ApiRequest, JsonObject>> Table { get; private set; }

		// The web pages that the game opens in the device's web view (WebViewManager: webview/{path}?pid=...&sig=...),
		// as HTML.
		public Dictionary<string, Func<ApiRequest, string>> Pages { get; private set; }

		GameState state { get { return server.State; } }

		long now { get { return server.Now(); } }

		// inspection (ResInspection): whether this build is under store review, and where it should go then.
		JsonObject inspection(ApiRequest r)
		{
			return new JsonObject { ["review"] = state.UnderReview, ["url"] = state.InspectionUrl ?? string.Empty };
		}

		// setup/first (ResFirstSetup): sign-up. The new player's UUID goes back encrypted (eud, ivs); the client signs
		// setup/comp with it.
		JsonObject setupFirst(ApiRequest r)
		{
			PlayerState p = state.CreatePlayer(now, starterCards(), cardStats);
			var enc = UuidCipher.Encrypt(p.Uuid);
			return new JsonObject { ["tpid"] = p.Id, ["eud"] = enc.Eud, ["ivs"] = enc.Ivs };
		}

		// setup/comp (ResSetupComp): the client holds the UUID now (the request is signed with it); the account is live.
		JsonObject setupComp(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.GetLong("tpid"));
			p.SetupComplete = true;
			return new JsonObject();
		}

		// login (ResLogin): everything Player.Create takes. A player this server does not know is asked to drop its
		// save data (TitleManager then signs up anew).
		JsonObject login(ApiRequest r)
		{
			PlayerState p = state.Find(r.Pid);
			if (p == null || !p.SetupComplete) {
				throw new ApiError(ApiError.DeleteSaveData, "No player " + r.Pid + " on this server.");
			}
			authenticate(r, p.Id);
			normalizeStamina(p);
			var res = new JsonObject {
				["userStatus"] = userStatus(p),
				["userCardList"] = new JsonArray(p.Cards.Select(userCard).ToArray()),
				["userCardPotential"] = userCardPotentials(p, p.Cards),
				["userUnitList"] = new JsonArray(p.Units.Select(userUnit).ToArray()),
				["userItemList"] = new JsonArray(p.Items.Select(userItem).ToArray()),
				["charismaRecoverySecond"] = state.StaminaRecoverySecond,
				["deleteFirstViewList"] = new JsonArray(),
				["downloadConfig"] = new JsonObject { ["domain"] = server.Url + "/", ["subDomain"] = string.Empty, ["oneByOneDownloadPath"] = Server.ResourcePrefix },
				["userOrnamentList"] = new JsonArray(),
				["ingCharacterList"] = new JsonArray(),
				["tutorial"] = tutorial(p),
			};
			// Cards are reported new once.
			p.Cards.ForEach(c => c.New = false);
			return res;
		}

		// sns/get_token (ResSNSGetCustomToken): the token the client signs in to its account service with.
		JsonObject snsGetToken(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			if (p.CustomToken == null) {
				p.CustomToken = state.NewSecret(40);
			}
			return new JsonObject { ["customToken"] = p.CustomToken };
		}

		// inheriting/first (ResFirstInheriting): a device handover by user code and password. The new device gets a
		// fresh UUID, which becomes the account's at inheriting/comp.
		JsonObject inheritingFirst(ApiRequest r)
		{
			PlayerState p = state.FindByCode(r.Get("id", string.Empty));
			if (p == null || !p.SetupComplete || p.Password != r.Get("password")) {
				throw new ApiError(ApiError.WrongPassword, "The ID or the password is wrong.");
			}
			long requestId = state.BeginHandover(p);
			var enc = UuidCipher.Encrypt(p.HandoverUuid);
			return new JsonObject { ["pid"] = p.Id, ["eud"] = enc.Eud, ["ivs"] = enc.Ivs, ["requestId"] = requestId };
		}

		// inheriting/comp (ResInheritingComp): signed with the handed-over UUID; the old device's UUID stops working.
		JsonObject inheritingComp(ApiRequest r)
		{
			PlayerState p = state.Find(r.GetLong("tpid"));
			if (p == null || p.HandoverUuid == null || p.HandoverRequestId != r.GetLong("requestId")) {
				throw new ApiError(ApiError.BadRequest, "No such handover.");
			}
			if (!r.IsSignedBy(p.HandoverUuid)) {
				throw new ApiError(ApiError.Unauthorized, "Bad signature.");
			}
			p.Uuid = p.HandoverUuid;
			p.HandoverUuid = null;
			p.HandoverRequestId = 0;
			p.CustomToken = null;
			return new JsonObject();
		}

		// webview/inheriting/oauth/set (MyPage's transfer page, WebViewID.Inherit): the signed-in player's code and
		// password, which a new device gives inheriting/first.
		string inheritPage(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			return "<html><body>\n<h1>Account transfer</h1>\n<p>ID: " + p.UserCode + "</p>\n<p>Password: " + p.Password + "</p>\n</body></html>\n";
		}

		// setup/resource/result (ResUpdateResource): the files to fetch to reach the server's revision: every file
		// served under resource/ (the master database among them) when the client's userRev is older.
		JsonObject resourceUpdate(ApiRequest r)
		{
			long userRev = r.GetLong("userRev");
			var files = new JsonArray();
			if (userRev < state.ResourceRevision) {
				foreach (string path in server.ResourceFiles()) {
					files.Add(Server.ResourcePrefix + path);
				}
			}
			return new JsonObject {
				["revision"] = Math.Max(userRev, state.ResourceRevision),
				["modifyList"] = files,
				["oneByOneModifyList"] = new JsonArray(),
				["deleteList"] = new JsonArray(),
				["downloadConfig"] = new JsonObject { ["domain"] = server.Url + "/", ["subDomain"] = string.Empty, ["oneByOneDownloadPath"] = Server.ResourcePrefix },
				["imagePath"] = Server.ResourcePrefix,
				["imageRev"] = state.ResourceRevision,
			};
		}

		// setup/voice/result (ResDownloadVoice): where the voice packs (m_voice_download, named by m_acb_name) are
		// fetched from: the resource folder's voice packs; the download screen's pictures as the resource revision's.
		JsonObject voiceDownload(ApiRequest r)
		{
			authenticate(r, r.Pid);
			return new JsonObject {
				["path"] = Server.ResourcePrefix + Server.VoiceFolder,
				["imagePath"] = Server.ResourcePrefix,
				["imageRev"] = state.ResourceRevision,
			};
		}

		// The login bonus sheet the stand-in gives: one a day, its days' rewards in the master's m_login_bonus_detail.
		const long LoginBonusId = 1, LoginBonusSheetDays = 7;

		// mypage (ResMyPage): what MyPageManager and its parts read: stamina, the present count, the profile card's
		// character with its voice lines, backgrounds, badges, and on the first call of a day the login bonus. Keys
		// left out read as null (no event, forced popup, side activity or beginner mission), and subRev is answered
		// as sent (no master patch).
		JsonObject myPage(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			normalizeStamina(p);
			JsonArray loginBonus = null;
			if (server.Master != null && p.LoginBonusDay != now / 86400) {
				// The next day of the sheet is stamped and its rewards go to the present box.
				p.LoginBonusDay = now / 86400;
				p.LoginBonusCount = p.LoginBonusCount % LoginBonusSheetDays + 1;
				foreach (var reward in server.Master.LoginBonusRewards(LoginBonusId, p.LoginBonusCount)) {
					state.AddPresent(p, (int)reward.Type, reward.Id, reward.Num, "Login bonus day " + p.LoginBonusCount);
				}
				loginBonus = new JsonArray(new JsonObject {
					["loginBonusName"] = "Login bonus", ["loginBonusId"] = LoginBonusId, ["loginCount"] = p.LoginBonusCount,
					["isComplete"] = p.LoginBonusCount == LoginBonusSheetDays, ["deadline"] = string.Empty,
				});
			}
			long characterId = server.Master == null ? 0 : server.Master.CharacterOf(p.ProfileCardId);
			var voices = new JsonArray();
			if (server.Master != null) {
				// Only the kinds MyPageChara sorts lines into (MessageType Default 1, Tap 2, Timer 3).
				foreach (var v in server.Master.Voices(characterId).Where(v => v.Type >= 1 && v.Type <= 3)) {
					voices.Add(new JsonObject { ["message"] = v.Message, ["type"] = v.Type, ["rate"] = v.Rate, ["filename"] = v.FileName });
				}
			}
			return new JsonObject {
				["userStatus"] = new JsonObject { ["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime },
				["present"] = new JsonObject { ["presentNum"] = p.Presents.Count },
				["scenarioScript"] = string.Empty,
				["banner"] = new JsonArray(),
				["message"] = string.Empty,
				["character"] = new JsonObject { ["cardId"] = p.ProfileCardId, ["voiceDownloadFlg"] = false, ["charaVoice"] = voices },
				["background"] = new JsonArray(new JsonObject { ["id"] = 0, ["filename"] = server.BackgroundFile }),
				["updateInfoPage"] = state.UpdateInfoPages,
				["updateInfoVersion"] = string.Empty,
				["subRev"] = r.GetLong("subRev"),
				["loginBonusList"] = loginBonus,
				["informationNum"] = 0,
				["badgeList"] = new JsonArray(),
				["movie"] = string.Empty,
				["beginnerMission"] = beginnerMission(p),
			};
		}

		// The beginner missions (m_mission_beginner), one after another in id order: what each counts (mission_type 1:
		// story battles won, 2: lives played, 3: private lessons finished), how many, its reward.
		List<(long Id, long Type, long Target, int RewardType, long RewardId, long RewardNum)> beginnerMissions()
		{
			return masterRows("SELECT mission_id, mission_type, target_num, reward_type, reward_id, reward_num FROM m_mission_beginner ORDER BY mission_id")
				.Select(x => (toLong(x[0]), toLong(x[1]), toLong(x[2]), (int)toLong(x[3]), toLong(x[4]), toLong(x[5]))).ToList();
		}

		long beginnerCount(PlayerState p, long type)
		{
			switch (type) {
			case 1: return stories().Count(s => s.Battle && s.Id > 0 && s.Id < nextStory(p));
			case 2: return p.Lives.Count(l => l.Finished);
			case 3: return p.TrainingPlays.Count(t => t.Finished);
			default: return 0;
			}
		}

		// The place of the player's beginner mission in beginnerMissions() (-1: all done); the first begins when first
		// asked for. Its progress counts from when it began.
		int currentBeginnerMission(PlayerState p, List<(long Id, long Type, long Target, int RewardType, long RewardId, long RewardNum)> list)
		{
			if (p.BeginnerMissionId == 0 && list.Count > 0) {
				p.BeginnerMissionId = list[0].Id;
				p.BeginnerMissionBase = beginnerCount(p, list[0].Type);
			}
			return list.FindIndex(m => m.Id == p.BeginnerMissionId);
		}

		// ResMyPage.beginnerMission: the mission the player is on and its progress; null once all are done.
		JsonNode beginnerMission(PlayerState p)
		{
			var list = beginnerMissions();
			int i = currentBeginnerMission(p, list);
			if (i < 0) {
				return null;
			}
			return new JsonObject {
				["missionId"] = list[i].Id,
				["achievementNum"] = Math.Min(list[i].Target, beginnerCount(p, list[i].Type) - p.BeginnerMissionBase),
			};
		}

		// mypage/beginnermission/result (ResBeginnerMissionResult): the reward of the achieved mission userMissionId (the
		// player's current one): exp at once (the status answered, levels from the master), anything else into the
		// present box; then the next mission begins and is answered (null after the last).
		JsonObject beginnerMissionResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			var list = beginnerMissions();
			int i = currentBeginnerMission(p, list);
			if (i < 0 || list[i].Id != r.GetLong("userMissionId")) {
				throw new ApiError(ApiError.BadRequest, "Mission " + r.GetLong("userMissionId") + " is not the player's.");
			}
			var m = list[i];
			if (beginnerCount(p, m.Type) - p.BeginnerMissionBase < m.Target) {
				throw new ApiError(ApiError.BadRequest, "The mission is not achieved yet.");
			}
			bool levelUp = false;
			if (m.RewardType == RewardExp) {
				levelUp = gainLiveExp(p, m.RewardNum);
			} else {
				state.AddPresent(p, m.RewardType, m.RewardId, m.RewardNum, "Beginner mission reward");
			}
			if (i + 1 < list.Count) {
				p.BeginnerMissionId = list[i + 1].Id;
				p.BeginnerMissionBase = beginnerCount(p, list[i + 1].Type);
			} else {
				p.BeginnerMissionId = m.Id + 1;
			}
			return new JsonObject {
				["beginnerMission"] = beginnerMission(p),
				["levelUpFlg"] = levelUp,
				["userStatus"] = new JsonObject {
					["charisma"] = p.Stamina, ["maxCharisma"] = p.MaxStamina, ["charismaRecoveryTime"] = p.StaminaTime,
					["level"] = p.Level, ["exp"] = p.Exp, ["nextLvExp"] = nextLevelExp(p),
				},
			};
		}

		// present/main (ResPresentBox): the presents kept until received, and those with a deadline.
		JsonObject presentMain(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			dropExpiredPresents(p);
			return new JsonObject {
				["userPresentList"] = new JsonArray(p.Presents.Where(x => x.ReceiveDeadline == 0).Select(userPresent).ToArray()),
				["interimPresentList"] = new JsonArray(p.Presents.Where(x => x.ReceiveDeadline != 0).Select(userPresent).ToArray()),
				["userStatus"] = new JsonObject { ["friendPoint"] = p.FriendPoint },
			};
		}

		// present/result (ResPresentResult): receives the presents named in userPresentId[] (cards while there is
		// room), and answers what changed plus the presents newer than the latest ids the client has.
		JsonObject presentResult(ApiRequest r)
		{
			PlayerState p = authenticate(r, r.Pid);
			dropExpiredPresents(p);
			var received = new List<long>();
			var newCards = new List<CardState>();
			var changedItems = new List<ItemState>();
			bool full = false;
			foreach (long id in r.GetLongList("userPresentId").Distinct()) {
				PresentState present = p.Presents.FirstOrDefault(x => x.Id == id);
				if (present == null) {
					continue;
				}
				switch (present.Type) {
				case RewardCard:
					if (p.Cards.Count + present.Num > p.MaxCardNum) {
						full = true;
						continue;
					}
					for (long i = 0; i < present.Num; i++) {
						newCards.Add(state.AddCard(p, present.PresentId, cardStats(present.PresentId)));
					}
					break;
				case RewardItem:
					state.AddItem(p, present.PresentId, present.Num);
					changedItems.Add(p.Items.First(x => x.ItemId == present.PresentId));
					break;
				case RewardMoney:
					p.Money += present.Num;
					break;
				case RewardFriendPoint:
					p.FriendPoint += present.Num;
					break;
				case RewardExp:
					p.Exp += present.Num;
					break;
				case RewardSeventhCoin:
					p.FreeCoins += present.Num;
					break;
				case RewardSeventhPoint:
					p.SeventhPoint += present.Num;
					break;
				}
				p.Presents.Remove(present);
				received.Add(id);
			}
			long latest = r.GetLong("latestUserPresentId");
			long latestInterim = r.GetLong("latestInterimUserPresentId");
			string message = received.Count + " present(s) received." + (full ? " Some cards were kept: the card box is full." : string.Empty);
			return new JsonObject {
				["resultMessage"] = message,
				["userCardList"] = new JsonArray(newCards.Select(userCard).ToArray()),
				["userCardPotential"] = userCardPotentials(p, newCards),
				["userItemList"] = new JsonArray(changedItems.Distinct().Select(userItem).ToArray()),
				["userOrnamentList"] = new JsonArray(),
				["userStatus"] = new JsonObject {
					["money"] = p.Money,
					["coin"] = p.Coins,
					["coinDetail"] = coinDetail(p),
					["cardNum"] = p.Cards.Count,
					["friendPoint"] = p.FriendPoint,
					["seventhPoint"] = p.SeventhPoint,
				},
				["userPresentIdList"] = new JsonArray(received.Select(id => (JsonNode)id).ToArray()),
				["interimPresentNum"] = p.Presents.Count(x => x.ReceiveDeadline != 0),
				["movedPresentList"] = new JsonArray(),
				["additionalPresentList"] = new JsonArray(p.Presents.Where(x => x.ReceiveDeadline == 0 && x.Id > latest).Select(userPresent).ToArray()),
				["additionalInterimPresentList"] = new JsonArray(p.Presents.Where(x => x.ReceiveDeadline != 0 && x.Id > latestInterim).Select(userPresent).ToArray()),
			};
		}

		// The player the request speaks for: it must exist and the request must be signed with its UUID.
		PlayerState authenticate(ApiRequest r, long playerId)
		{
			PlayerState p = state.Find(playerId);
			if (p == null) {
				throw new ApiError(ApiError.Unauthorized, "No player " + playerId + ".");
			}
			if (!r.IsSignedBy(p.Uuid)) {
				throw new ApiError(ApiError.Unauthorized, "Bad signature.");
			}
			return p;
		}

		List<long> starterCards()
		{
			if (state.StarterCardIds.Count > 0 || server.Master == null) {
				return state.StarterCardIds.ToList();
			}
			return server.Master.StarterCardIds(state.StarterCardCount);
		}

		(long Hp, long Atk) cardStats(long cardId)
		{
			return server.Master == null ? (0L, 0L) : server.Master.CardStats(cardId);
		}

		// Folds recovered stamina into the stored value, so that value and time say the same as before.
		void normalizeStamina(PlayerState p)
		{
			long t = now;
			if (p.Stamina >= p.MaxStamina) {
				p.StaminaTime = t;
				return;
			}
			long current = p.CurrentStamina(t, state.StaminaRecoverySecond);
			long gained = current - p.Stamina;
			p.Stamina = current;
			p.StaminaTime = current >= p.MaxStamina ? t : p.StaminaTime + gained * state.StaminaRecoverySecond;
		}

		void dropExpiredPresents(PlayerState p)
		{
			long t = now;
			p.Presents.RemoveAll(x => x.ReceiveDeadline != 0 && x.ReceiveDeadline < t);
		}

		// The profile card as the client's status holds it (CardListData compares it with user card ids): the user card
		// id of the player's card of the profile's master card.
		static long profileUserCardId(PlayerState p)
		{
			return p.Cards.Where(c => c.CardId == p.ProfileCardId).Select(c => c.UserCardId).FirstOrDefault();
		}

		JsonObject userStatus(PlayerState p)
		{
			long maxFriend = server.Master == null ? 0 : server.Master.MaxFriendNum(p.Level);
			return new JsonObject {
				["userId"] = p.Id,
				["userName"] = p.Name,
				["level"] = p.Level,
				["exp"] = p.Exp,
				["userTypeId"] = p.TypeId,
				["charisma"] = p.Stamina,
				["maxCharisma"] = p.MaxStamina,
				["money"] = p.Money,
				["friendPoint"] = p.FriendPoint,
				["coin"] = p.Coins,
				["coinDetail"] = coinDetail(p),
				["connectionPoint"] = 0,
				["studioRank"] = 0,
				["totalFan"] = 0,
				["cardNum"] = p.Cards.Count,
				["maxCardNum"] = p.MaxCardNum,
				["winNum"] = 0,
				["loseNum"] = 0,
				["maxFriendNum"] = maxFriend > 0 ? maxFriend : p.MaxFriendNum,
				["profileCardId"] = profileUserCardId(p),
				["charismaRecoveryTime"] = p.StaminaTime,
				["raidRequestFlg"] = p.RaidRequest,
				["privateLessonFlg"] = p.PrivateLesson,
				["greetingFlg"] = p.Greeting,
				["gachaChanceVariationFlg"] = p.GachaChanceVariation,
				["userCode"] = p.UserCode,
				["seventhPoint"] = p.SeventhPoint,
			};
		}

		// The free coins and the next time some of them run out (the coins that run out then); see freeCoinLimits.
		JsonObject coinDetail(PlayerState p)
		{
			var next = freeCoinLimits(p).FirstOrDefault();
			return new JsonObject { ["freeCoin"] = p.FreeCoins, ["nextLimitCoin"] = next.Coin, ["nextLimitTime"] = next.Time };
		}

		static JsonNode userCard(CardState c)
		{
			return new JsonObject {
				["userCardId"] = c.UserCardId,
				["cardId"] = c.CardId,
				["hp"] = c.Hp,
				["atk"] = c.Atk,
				["level"] = c.Level,
				["exp"] = c.Exp,
				["intimatePoint"] = c.IntimatePoint,
				["newFlg"] = c.New,
			};
		}

		static JsonNode userUnit(UnitState u)
		{
			return new JsonObject {
				["userUnitId"] = u.Id,
				["unitFlg"] = u.Flags,
				["unitName"] = u.Name,
				["unitCardList"] = new JsonArray(u.Slots.Select(s => (JsonNode)new JsonObject {
					["group"] = s.Key.Group, ["position"] = s.Key.Position, ["userCardId"] = s.Value,
				}).ToArray()),
			};
		}

		// A held event item (m_item: an event item of the effect type) that an event's item path uses up: the player's
		// item and the master's effect; refused where the player holds none or the item is not of that kind.
		(ItemState Item, long Effect) heldEventItem(PlayerState p, long itemId, ItemEffectType effectType)
		{
			ItemState item = p.Items.FirstOrDefault(i => i.ItemId == itemId && i.Num > 0);
			var master = masterRows("SELECT effect FROM m_item WHERE delete_flg = 0 AND item_category = $category AND effect_type = $effect AND item_id = $id",
				("$category", (long)ItemCategory.EventItem), ("$effect", (long)effectType), ("$id", itemId)).FirstOrDefault();
			if (item == null || master == null) {
				throw new ApiError(ApiError.BadRequest, "Item " + itemId + " cannot be used.");
			}
			return (item, toLong(master[0]));
		}

		static JsonNode userItem(ItemState i)
		{
			return new JsonObject { ["itemId"] = i.ItemId, ["itemNum"] = i.Num };
		}

		static JsonNode userPresent(PresentState x)
		{
			var o = new JsonObject {
				["userPresentId"] = x.Id,
				["presentType"] = x.Type,
				["presentId"] = x.PresentId,
				["presentNum"] = x.Num,
				["message"] = x.Message ?? string.Empty,
			};
			if (x.ReceiveDeadline != 0) {
				o["receiveDeadline"] = x.ReceiveDeadline;
			}
			return o;
		}
	}
}
