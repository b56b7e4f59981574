// Stand-in for the game server's database (server not available here): the players and what they own, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class PlayerState
	{
		public long Id;
		public string Name;
		public string Uuid;
		public string UserCode;
		public string Password;
		public bool SetupComplete;
		public int TypeId = 1;
		public int Level = 1;
		public long Exp;
		public long Money;
		public long FreeCoins;
		// The free coins above by the time they were got (unix seconds) -> how many of them are left: each lot lasts
		// the free coin term (Handlers.Shops.cs), the oldest is spent first.
		public readonly SortedDictionary<long, long> FreeCoinLots = new SortedDictionary<long, long>();
		public long PaidCoins;
		public long FriendPoint;
		public long SeventhPoint;
		// Event points to spend on the event box draw, and that box's state: the slots drawn from it, boxes gone through.
		public long EventPoint;
		public readonly List<int> EventBoxTaken = new List<int>();
		public long EventBoxLoop;
		// Draws of each gacha with a bonus box (gacha id -> draws): they stamp its boxes' steps.
		public readonly Dictionary<long, long> GachaBonusDraws = new Dictionary<long, long>();
		// The character-limited scouts opened with their key item: key item id -> when the scout closes again (unix seconds).
		public readonly Dictionary<long, long> CharaGachaOpenUntil = new Dictionary<long, long>();
		// The next-number live event (Handlers.Lives.cs): its CP, the live points that pay for its new song and the
		// event points its lives earned; the live battles' event points.
		public long NextNumberCp = 5, LivePoint, NextNumberEventPoint, LiveBattleEventPoint;
		// The server day (unix time / 86400) of the live battles counted, and how many were begun that day.
		public long LiveBattleDay, LiveBattlePlays;
		// The live achievements' ranks reached (m_live_reward): (music, difficulty, achievement type) -> rank.
		public readonly Dictionary<(long MusicId, long Difficulty, long Type), long> LiveAchieveRanks = new Dictionary<(long, long, long), long>();
		// When the event's CP recovers from (as StaminaTime), its synchro gauge (0 to 100), when its max mode ends (0:
		// off) and whether the event's first top has given its live points.
		public long NextNumberCpTime, SynchroGauge, MaxModeEndTime;
		public bool NextNumberWelcomed;
		// Prize shop trades so far: shop prize id -> number traded (against the prize's trade limit).
		public readonly Dictionary<long, long> PrizeTrades = new Dictionary<long, long>();
		public long Stamina;
		public long MaxStamina;
		// Unix time from which the stamina above recovers (the game's charismaRecoveryTime).
		public long StaminaTime;
		// The tutorial (the game's TutorialKind): the step the player is at, and whether it is still going on.
		public long TutorialStep;
		public bool InTutorial;
		public long LoginBonusDay = -1;   // the server day (unix time / 86400) of the last login bonus given
		public long LoginBonusCount;      // the day of the login bonus sheet stamped last
		// The beginner mission the player is on (m_mission_beginner id; 0: not begun, the first), and the count of its
		// kind (battles won, lives played, lessons finished) when it began; past the last row, none is left.
		public long BeginnerMissionId, BeginnerMissionBase;
		public long ProfileCardId;
		public int MaxCardNum = 100;
		public int MaxFriendNum = 20;
		public string CustomToken;
		// Settings sent by option/result, and the profile comment (player/comment/result).
		public bool RaidRequest = true, PrivateLesson, Greeting, GachaChanceVariation;
		public string Comment = string.Empty;
		// The team event (jack/*): the team and character chosen (0: not entered), its points and boosts.
		public long JackTeamId, JackCharacterId, JackEventPoint, JackStraightWins, JackWins, JackLosses, JackBoost = 3, JackSiteId, JackChanges;
		// The last round whose end the player has been shown (the event's rounds over when the player entered count as shown).
		public long JackRoundShown;
		// When the boosts last came back (unix seconds; one comes back each recovery second, as stamina does).
		public long JackBoostTime;
		// When MyPage's information popup was last opened (unix seconds): the comments and battles since are its news.
		public long InformationSeenTime;
		// A device handover in progress (inheriting/first): the UUID the new device gets at inheriting/comp.
		public long HandoverRequestId;
		public string HandoverUuid;
		public readonly List<CardState> Cards = new List<CardState>();
		public readonly List<ItemState> Items = new List<ItemState>();
		public readonly List<PresentState> Presents = new List<PresentState>();
		public readonly List<UnitState> Units = new List<UnitState>();
		public readonly List<LivePlayState> Lives = new List<LivePlayState>();
		// Story progress: the story the scout map offers next (0: the first one of the master).
		public long NextStoryId;
		// Episodes: the scenarios read in the episode list (scenario/result), no longer new there, and those released
		// ahead of the story (scenario/release).
		public readonly HashSet<long> ReadScenarios = new HashSet<long>();
		public readonly HashSet<long> ReleasedScenarios = new HashSet<long>();
		// User battles: won and lost, the log of them (newest first), and the collection items held (id -> count).
		public long WinNum;
		public long LoseNum;
		public readonly List<BattleLogState> BattleLog = new List<BattleLogState>();
		public readonly Dictionary<long, long> CollectionItems = new Dictionary<long, long>();
		// Collection guards set on the items held (id -> guards, collection/trap): each takes one lost battle for it.
		public readonly Dictionary<long, long> CollectionGuards = new Dictionary<long, long>();
		// Legend bosses beaten: legend id -> wins.
		public readonly Dictionary<long, long> LegendWins = new Dictionary<long, long>();
		public readonly List<DormitoryState> Dormitories = new List<DormitoryState>();
		// (potential group, card type) -> the trait's potential, 0 until raised (the game's userCardPotential).
		public readonly Dictionary<(long Group, long CardTypeId), long> Potentials = new Dictionary<(long, long), long>();
		// Every master card id the player has owned (a card is "new" the first time).
		public readonly HashSet<long> OwnedCardIds = new HashSet<long>();
		// The raising mode and missions (Handlers.Characters.cs).
		public readonly List<IngCharacterState> IngCharacters = new List<IngCharacterState>();
		public readonly List<OrnamentState> Ornaments = new List<OrnamentState>();
		public readonly List<MissionState> Missions = new List<MissionState>();
		public readonly List<TrainingPlayState> TrainingPlays = new List<TrainingPlayState>();
		public readonly List<IngMailState> IngMails = new List<IngMailState>();
		// Lesson tickets: ing/training/start spends one.
		public long LessonTickets = 3;
		public readonly VersusState Versus = new VersusState();

		public long Coins { get { return FreeCoins + PaidCoins; } }

		// Stamina now: the stored value plus one point each recoverySecond since StaminaTime, up to the maximum.
		public long CurrentStamina(long now, long recoverySecond)
		{
			if (Stamina >= MaxStamina || recoverySecond <= 0) {
				return Stamina;
			}
			return Math.Min(MaxStamina, Stamina + Math.Max(0, now - StaminaTime) / recoverySecond);
		}
	}

	public class CardState
	{
		public long UserCardId;
		public long CardId;
		public int Level = 1;
		public long Exp;
		public long Hp;
		public long Atk;
		public long IntimatePoint;
		public bool New = true;
		// The level cap raised by sparkles in group lessons; 0: the card's master max_level.
		public long LevelMax;
	}

	public class ItemState
	{
		public long ItemId;
		public long Num;
	}

	public class PresentState
	{
		public long Id;
		// What is given (the game's presentType) and which one of it (presentId), how many, and why.
		public int Type;
		public long PresentId;
		public long Num;
		public string Message;
		// 0: kept until received; else the unix time it must be received by.
		public long ReceiveDeadline;
	}

	public class BattleLogState
	{
		public long EnemyId;
		public bool Won;
		public long Time;
		public long CollectionItemId;
		public long Money;
		// 1: the player's battle, 2: another's battle against the player; whether a guard kept the item.
		public int BattleType = 1;
		public bool Guarded;
	}

	public class UnitState
	{
		public long Id;
		public string Name;
		public int Flags;
		// group (1..3), position (1..3) -> user card id (0: empty).
		public readonly SortedDictionary<(int Group, int Position), long> Slots = new SortedDictionary<(int, int), long>();
	}

	public class IngCharacterState
	{
		public long CharacterId;
		public long IngLevel = 1;
		public long IngPoint;
		public long Tension;
		public long Slot = 1;
		// The lesson the character asks for (selfish mode: free of a ticket), unix seconds; none when the end has passed.
		public long SelfishStart, SelfishEnd;
	}

	public class OrnamentState
	{
		public long UserOrnamentId;
		public long OrnamentId;
		// 0: not worn; else the character wearing it, in slot SlotPosition.
		public long CharacterId;
		public long SlotPosition = -1;
		public long EquipmentCount;
	}

	public class MissionState
	{
		public long UserMissionId;
		public long MissionId;
		public long Category;
		public string Description;
		public long AchievementNum;
		public long TargetNum;
		public bool Received;
		public int RewardType;
		public long RewardId;
		public long RewardNum;
	}

	public class IngMailState
	{
		public long MailId;
		public long CharacterId;
		// IngMailListManager.MailType.
		public int Type;
		public string Subject;
		public string Body;
		public long ReceiveTime;
		// A selfish-mode mail: the lesson's time.
		public long SelfishStart, SelfishEnd;
		public bool Unread = true;
		public bool Guard;
	}

	public class TrainingPlayState
	{
		public long PlayId;
		public long CharacterId;
		public long TrainingId;
		public long Difficulty;
		// Set by ing/training/result.
		public bool Finished;
		public long Rank;
		public long Score;
	}

	// A live played (live/start) and, once sent (live/result), its result.
	public class LivePlayState
	{
		public long PlayId;
		public long ChartId;
		public long UnitId;
		public long GuestUserId;
		public bool Finished;
		public long Score;
		public long MaxCombo;
		// A live battle's outcome (1: win, 2: lose, 3: draw).
		public long Result;
		// What its event points are multiplied by: the CP (or live point) rate a next-number live was paid at, a live
		// battle's difficulty.
		public long Rate = 1;
		// The place (m_exlive_panic_rule) a multi-panic live was played at.
		public long PlaceId;
		// Counts of each judgement as the client sends them (noteJudgeList: Max first, Miss last; a battle's: Perfect,
		// Bad, Miss, auto Perfect).
		public List<long> Judges = new List<long>();
	}

	public class GameState
	{
		readonly List<PlayerState> players = new List<PlayerState>();
		readonly Random random;
		long nextPlayerId = 1;
		long nextUserCardId = 1;
		long nextPresentId = 1;
		long nextUnitId = 1;
		long nextRequestId = 1;
		long nextPlayId = 1;

		public long NewPlayId()
		{
			return nextPlayId++;
		}

		public GameState(int seed = 0)
		{
			random = seed == 0 ? new Random() : new Random(seed);
		}

		// Settings the answers are built from.
		public long StaminaRecoverySecond = 300;
		// Enough for the starter unit's cost (25), which a user battle takes.
		public long StartStamina = 30;
		public long StartMoney = 10000;
		public long StartFreeCoins = 50;
		public long StartFriendPoint = 0;
		public int UnitCount = 3;
		// The cards a new player starts with (master card ids); the first is the profile card shown on MyPage.
		// Empty: the first StarterCardCount cards of the master database, when there is one.
		public List<long> StarterCardIds = new List<long>();
		public int StarterCardCount = 3;
		// Given as presents at sign-up: (presentType, presentId, num, message).
		public List<(int Type, long Id, long Num, string Message)> WelcomePresents = new List<(int, long, long, string)> {
			(3, 0, 5000, "Welcome gift"),
		};
		// While set, every API call but inspection answers ErrorCode.Maintenance.
		public bool Maintenance;
		// The pages of update information MyPage's menu shows (ResMyPage.updateInfoPage).
		public int UpdateInfoPages = 1;
		// Answered by the inspection API: true sends the client to InspectionUrl.
		public bool UnderReview;
		public string InspectionUrl = string.Empty;
		// The resource revision the client is brought to by setup/resource/result.
		public long ResourceRevision = 1;
		// The team event the jack/* paths answer from (Handlers.Events.cs).
		public JackEventState Jack = new JackEventState();
		// Friendships, friend requests and greetings (Handlers.Events.cs).
		public FriendBook Friends = new FriendBook();
		// Store orders whose coins were credited (payment/result), order id -> player: a receipt counts once.
		public readonly Dictionary<string, long> CreditedOrders = new Dictionary<string, long>();

		public IList<PlayerState> Players { get { return players.AsReadOnly(); } }

		// Users offered as live guests besides the players (users the server knows who do not play on this device's
		// server, e.g. added by a test).
		public readonly List<PlayerState> GuestUsers = new List<PlayerState>();

		// Opponents offered for user battles besides the other players: computer players, not signed up (filled by
		// Handlers.Story.cs on first use); RivalCount of them.
		public readonly List<PlayerState> Rivals = new List<PlayerState>();
		public int RivalCount = 3;

		// Drops a player and its account (a test's cleanup after a sign-up of its own).
		public void RemovePlayer(PlayerState p)
		{
			players.Remove(p);
		}

		public PlayerState Find(long id)
		{
			return players.FirstOrDefault(p => p.Id == id);
		}

		public PlayerState FindByCode(string userCode)
		{
			return players.FirstOrDefault(p => p.UserCode == userCode);
		}

		// Sign-up: a new player with a fresh UUID and handover password, starter cards in its units, and presents.
		public PlayerState CreatePlayer(long now, IList<long> starterCards, Func<long, (long Hp, long Atk)> cardStats)
		{
			var p = new PlayerState {
				Id = nextPlayerId++,
				Uuid = NewSecret(32),
				Password = NewSecret(8),
				Money = StartMoney,
				FreeCoins = StartFreeCoins,
				FriendPoint = StartFriendPoint,
				MaxStamina = StartStamina,
				Stamina = StartStamina,
				StaminaTime = now,
				InTutorial = true,
				TutorialStep = 40,   // TutorialKind.SelectCharacter, the first step
			};
			p.UserCode = (100000000 + p.Id).ToString(System.Globalization.CultureInfo.InvariantCulture);
			p.Name = "Player" + p.UserCode;
			foreach (long cardId in starterCards) {
				AddCard(p, cardId, cardStats(cardId));
			}
			p.ProfileCardId = p.Cards.Count > 0 ? p.Cards[0].CardId : 0;
			// The first unit is the main, appeal and defense unit (flags 1, 2, 4).
			for (int i = 0; i < UnitCount; i++) {
				var unit = new UnitState { Id = nextUnitId++, Name = "UNIT-" + (i + 1).ToString("00"), Flags = i == 0 ? 7 : 0 };
				for (int g = 1; g <= 3; g++) {
					for (int pos = 1; pos <= 3; pos++) {
						int index = (g - 1) * 3 + pos - 1;
						unit.Slots[(g, pos)] = i == 0 && index < p.Cards.Count ? p.Cards[index].UserCardId : 0;
					}
				}
				p.Units.Add(unit);
			}
			foreach (var present in WelcomePresents) {
				AddPresent(p, present.Type, present.Id, present.Num, present.Message);
			}
			players.Add(p);
			return p;
		}

		// A unit bought (unit/add): empty, named after its place.
		public UnitState AddUnit(PlayerState p)
		{
			var unit = new UnitState { Id = nextUnitId++, Name = "UNIT-" + (p.Units.Count + 1).ToString("00") };
			for (int g = 1; g <= 3; g++) {
				for (int pos = 1; pos <= 3; pos++) {
					unit.Slots[(g, pos)] = 0;
				}
			}
			p.Units.Add(unit);
			return unit;
		}

		public CardState AddCard(PlayerState p, long cardId, (long Hp, long Atk) stats)
		{
			var card = new CardState { UserCardId = nextUserCardId++, CardId = cardId, Hp = stats.Hp, Atk = stats.Atk };
			p.Cards.Add(card);
			p.OwnedCardIds.Add(cardId);
			return card;
		}

		public PresentState AddPresent(PlayerState p, int type, long presentId, long num, string message, long deadline = 0)
		{
			var present = new PresentState { Id = nextPresentId++, Type = type, PresentId = presentId, Num = num, Message = message, ReceiveDeadline = deadline };
			p.Presents.Add(present);
			return present;
		}

		public void AddItem(PlayerState p, long itemId, long num)
		{
			ItemState item = p.Items.FirstOrDefault(i => i.ItemId == itemId);
			if (item == null) {
				item = new ItemState { ItemId = itemId };
				p.Items.Add(item);
			}
			item.Num += num;
		}

		// A device handover: the UUID the new device will hold, and the id that inheriting/comp must name.
		public long BeginHandover(PlayerState p)
		{
			p.HandoverRequestId = nextRequestId++;
			p.HandoverUuid = NewSecret(32);
			return p.HandoverRequestId;
		}

		public string NewSecret(int length)
		{
			const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
			var c = new char[length];
			lock (random) {
				for (int i = 0; i < length; i++) {
					c[i] = chars[random.Next(chars.Length)];
				}
			}
			return new string(c);
		}
	}
}
