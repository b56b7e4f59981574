/*
 * Response models for the server API, plus the nested objects those responses hold. Each Res class
 * derives from BaseResponse, ResDownloadBase or ResChangeCoinBase, pairs a static ApiName path
 * with any JsonField-tagged properties, and exposes those properties with public getters and
 * private setters, so callers can read parsed values but cannot assign them. Only Unit and
 * CardTypeEffect add behaviour: Unit caches its leader's CardMaster lookup and maps its card type
 * to an icon file name, and CardTypeEffect reports whether either side has any type effects.
 */
using UnityEngine;
using System.Linq;
using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// Type effects split by side; both arrays must be non-null before Any is called, since
	/// Enumerable.Any throws ArgumentNullException on a null source.
	/// </summary>
	public class CardTypeEffect
	{
		[Donuts.Datas.JsonField] public TypeEffect[] playerTypeEffectList { get ; private set ; }
		[Donuts.Datas.JsonField] public TypeEffect[] enemyTypeEffectList { get ; private set; }

		public bool Any ()
		{
			// True when at least one list has an element, and || short-circuits, so the enemy list
			// is not read once the player list has one; for example, an empty player list and a
			// one-entry enemy list give true.
			return playerTypeEffectList.Any () || enemyTypeEffectList.Any ();
		}
	}

	/// <summary>
	/// One effect entry with effectType, effectHp and the positions tied to it.
	/// </summary>
	public class TypeEffect
	{
		[Donuts.Datas.JsonField] public long effectType { get ; private set; }
		[Donuts.Datas.JsonField] public long[] positionList { get ; private set; }
		[Donuts.Datas.JsonField] public long effectHp { get ; private set; }
	}

	/// <summary>
	/// Combos split by side, in the same player/enemy layout as CardTypeEffect but without a helper
	/// method.
	/// </summary>
	public class ComboList
	{
		[Donuts.Datas.JsonField] public Combo[] playerComboList { get; private set; }
		[Donuts.Datas.JsonField] public Combo[] enemyComboList { get; private set; }
	}

	/// <summary>
	/// Same positionList and effectHp shape as TypeEffect, keyed by comboId instead of effectType.
	/// </summary>
	public class Combo
	{
		[Donuts.Datas.JsonField] public long comboId { get; private set; }
		[Donuts.Datas.JsonField] public long[] positionList { get; private set; }
		[Donuts.Datas.JsonField] public long effectHp { get; private set; }
	}

	/// <summary>
	/// A unit's base HP, card type and teams; LeaderCardMaster resolves the first card of the first
	/// team.
	/// </summary>
	public class Unit
	{
		[Donuts.Datas.JsonField] public long baseHp { get; private set; }
		[Donuts.Datas.JsonField] public long cardTypeId { get; private set; }
		[Donuts.Datas.JsonField] public Team[] teamList { get; private set; }

		/// <summary>
		/// Cache behind LeaderCardMaster; it stays null until the getter first resolves it.
		/// </summary>
		CardMaster leaderCardMaster;
		public CardMaster LeaderCardMaster {
			get {
				// Once a lookup returns non-null it is kept, so CardMaster.GetByPK runs once per
				// Unit; if it returns null, the lookup repeats on the next access.
				if (leaderCardMaster == null) {
					// Reads teamList[0].cardList[0]: an empty teamList or empty first cardList
					// throws IndexOutOfRangeException, and a null one throws
					// NullReferenceException.
					leaderCardMaster = CardMaster.GetByPK (teamList [0].cardList [0].cardId);
				}
				return leaderCardMaster;
			}
		}


		/// <summary>
		/// Builds the type icon file name from cardTypeId, folding ids onto a cycle of five, with
		/// 11 kept as its own icon.
		/// </summary>
		public string GetTypeImageFileName ()
		{
			// 11 is the one id passed through unchanged; every other id goes through the modulo
			// below.
			bool isInfinity = cardTypeId == 11;
			// Ids 1 to 5 map to themselves and larger ids wrap: 7 gives (7-1)%5+1 = 2, and 12 also
			// gives 2. C# % keeps the dividend's sign, so 0 gives (-1)%5+1 = 0.
			var typeNo = isInfinity ? cardTypeId : (cardTypeId - 1) % 5 + 1;
			// D2 pads to two digits, so typeNo 2 yields battle_typeicon02.png and 11 yields
			// battle_typeicon11.png.
			return string.Format ("battle_typeicon{0:D2}.png", typeNo);
		}
	}

	/// <summary>
	/// A numbered team and its cards; Unit.LeaderCardMaster reads cardList[0] of the first Team.
	/// </summary>
	public class Team
	{
		[Donuts.Datas.JsonField] public long no { get; private set; }
		[Donuts.Datas.JsonField] public BattleCard[] cardList { get; private set; }
	}

	/// <summary>
	/// Holds only the card id; Unit.LeaderCardMaster turns it into a CardMaster through
	/// CardMaster.GetByPK.
	/// </summary>
	public class BattleCard
	{
		[Donuts.Datas.JsonField] public long cardId { get; private set; }
	}

	/// <summary>
	/// ストーリー
	/// </summary>

	public class ResStoryClear : BaseResponse
	{
		/// <summary>
		/// Declares only its server path and adds no fields beyond what BaseResponse defines.
		/// </summary>
		public static string ApiName = "story/clear";
	}

	/// <summary>
	/// Result of selecting a story: the next story id, the hasLegend and cutinFlg flags, and the
	/// current day of week as a long.
	/// </summary>
	public class ResStorySelect : BaseResponse
	{
		public static string ApiName = "story/select";

		[Donuts.Datas.JsonField] public long nextStoryId { get; private set; }
		[Donuts.Datas.JsonField] public bool hasLegend { get; private set; }
		[Donuts.Datas.JsonField] public bool cutinFlg { get; private set; }
		[Donuts.Datas.JsonField] public long currentDayOfWeek { get; private set; }
	}

	/// <summary>
	/// Full fight result: the round count and rounds won, both sides' unit cards, per-turn HP
	/// snapshots and each side's type effects.
	/// </summary>
	public class ResTeamBattleFight : BaseResponse
	{
		public static string ApiName = "teambattle/fight";

		[Donuts.Datas.JsonField] public bool isFinish { get; private set; }
		[Donuts.Datas.JsonField] public bool isVictory { get; private set; }
		[Donuts.Datas.JsonField] public long nowRound { get; private set; }
		[Donuts.Datas.JsonField] public long numWinRound { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleUnitCardBase[] teamBattleUnitCardList { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRivalUnitCardList[] teamBattleRivalUnitCardList { get; private set; }
		/// <summary>
		/// Each turn entry pairs the user's HP with the enemy's HP at that turn.
		/// </summary>
		[Donuts.Datas.JsonField] public TeamBattleTurn[] turnList { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleTypeEffectBase[] playerTypeEffectList { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleTypeEffectBase[] rivalTypeEffectList { get; private set; }
	}

	/// <summary>
	/// Adds orderId to the unit card fields inherited from TeamBattleUnitCardBase.
	/// </summary>
	public class TeamBattleRivalUnitCardList : TeamBattleUnitCardBase
	{
		[Donuts.Datas.JsonField] public long orderId { get; private set; }
	}

	public class TeamBattleTurn
	{
		[Donuts.Datas.JsonField] public long userHp { get; private set; }
		[Donuts.Datas.JsonField] public long enemyHp { get; private set; }
	}

	/// <summary>
	/// Team-battle counterpart of TypeEffect, where each position carries both an attack and an HP
	/// value instead of a single effectHp.
	/// </summary>
	public class TeamBattleTypeEffectBase
	{
		[Donuts.Datas.JsonField] public long teamEffectType { get; private set; }
		[Donuts.Datas.JsonField] public TeamEffectPositionBase[] positionList { get; private set; }
	}

	/// <summary>
	/// A position number with its attack and HP adjustments; the HP field is spelled effectHP here,
	/// unlike effectHp in TypeEffect and Combo.
	/// </summary>
	public class TeamEffectPositionBase
	{
		[Donuts.Datas.JsonField] public long num { get; private set; }
		[Donuts.Datas.JsonField] public long effectAtk { get; private set; }
		[Donuts.Datas.JsonField] public long effectHP { get; private set; }
	}

	/// <summary>
	/// Attack target list in which each entry carries user info, team rank, unit stats and past
	/// match results.
	/// </summary>
	public class ResTeamBattleGetAttackList : BaseResponse
	{
		public static string ApiName = "teambattle/attack/list";

		[Donuts.Datas.JsonField] public TeamBattleAttackList[] teamBattleAttackList { get; private set; }
	}

	public class TeamBattleAttackList
	{
		[Donuts.Datas.JsonField] public long userId { get; private set; }
		[Donuts.Datas.JsonField] public string userName { get; private set; }
		[Donuts.Datas.JsonField] public long level { get; private set; }
		[Donuts.Datas.JsonField] public long leaderFaceId { get; private set; }
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long teamRanking { get; private set; }
		[Donuts.Datas.JsonField] public long unitAtk { get; private set; }
		[Donuts.Datas.JsonField] public long unitHp { get; private set; }
		[Donuts.Datas.JsonField] public MatchResultInfo[] matchResultInfo { get; private set; }
	}

	/// <summary>
	/// userItemList here is a single UserItem, whereas TeamBattleUserStatus declares an array under
	/// the same name, so the two cannot be read the same way.
	/// </summary>
	public class ResTeamBattleItem : BaseResponse
	{
		public static string ApiName = "teambattle/item";

		[Donuts.Datas.JsonField] public EventCp eventCp { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleItemStatus teamBattleItemStatus { get; private set; }
		[Donuts.Datas.JsonField] public UserItem userItemList { get; private set; }
	}

	/// <summary>
	/// Item effects in force: score-up with its end time, the scope flag, and rival unit order
	/// entries.
	/// </summary>
	public class TeamBattleItemStatus
	{
		[Donuts.Datas.JsonField] public bool isScoreUp { get; private set; }
		[Donuts.Datas.JsonField] public long scoreUpEndTime { get; private set; }
		[Donuts.Datas.JsonField] public bool isHackingScope { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRivalUnitOrder[] teamBattleRivalUnitOrderList { get; private set; }
	}

	/// <summary>
	/// Carries the same orderId field as TeamBattleRivalUnitCardList, together with a group and a
	/// position.
	/// </summary>
	public class TeamBattleRivalUnitOrder
	{
		[Donuts.Datas.JsonField] public long orderId { get; private set; }
		[Donuts.Datas.JsonField] public long group { get; private set; }
		[Donuts.Datas.JsonField] public long position { get; private set; }
	}

	/// <summary>
	/// Main screen data: event status and schedule times, ranking and reward URLs, rule count,
	/// message, the team top block, the user's status and the gacha flag.
	/// </summary>
	public class ResTeamBattleMain : BaseResponse
	{
		public static string ApiName = "teambattle/main";

		[Donuts.Datas.JsonField] public long eventStatus { get; private set; }
		[Donuts.Datas.JsonField] public string backGroundName { get; private set; }
		[Donuts.Datas.JsonField] public string rankingUrl { get; private set; }
		[Donuts.Datas.JsonField] public string rewardUrl { get; private set; }
		[Donuts.Datas.JsonField] public long numRule { get; private set; }
		[Donuts.Datas.JsonField] public long entryStartTime { get; private set; }
		[Donuts.Datas.JsonField] public long battleStartTime { get; private set; }
		[Donuts.Datas.JsonField] public long endTime { get; private set; }
		[Donuts.Datas.JsonField] public long eventCpRecoverySecond { get; private set; }
		[Donuts.Datas.JsonField] public string message { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleTop teamBattleTop { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleUserStatus teamBattleUserStatus { get; private set; }
		[Donuts.Datas.JsonField] public bool isGachaReady { get; private set; }
	}

	/// <summary>
	/// isPointUpTimeEvent and isPointUpTimeItem are longs rather than bools despite their prefix,
	/// so callers must compare them numerically.
	/// </summary>
	public class TeamBattleUserStatus
	{
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long numEventPoint { get; private set; }
		[Donuts.Datas.JsonField] public long numEventRanking { get; private set; }
		[Donuts.Datas.JsonField] public long isPointUpTimeEvent { get; private set; }
		[Donuts.Datas.JsonField] public long isPointUpTimeItem { get; private set; }
		[Donuts.Datas.JsonField] public long eventStatusEndTime { get; private set; }
		[Donuts.Datas.JsonField] public long itemStatusEndTime { get; private set; }
		[Donuts.Datas.JsonField] public EventCp eventCp { get; private set; }
		[Donuts.Datas.JsonField] public EventReward nextReward { get; private set; }
		[Donuts.Datas.JsonField] public MatchResultInfo[] matchResultInfo { get; private set; }
		[Donuts.Datas.JsonField] public long straightWins { get; private set; }
		[Donuts.Datas.JsonField] public UserItem[] userItemList { get; private set; }
		[Donuts.Datas.JsonField] public long gachaNeedPoint { get; private set; }
		[Donuts.Datas.JsonField] public long consumableEventPoint { get; private set; }
	}

	/// <summary>
	/// Current and maximum points with a recovery time; ResTeamBattleItem, ResTeamBattlePreparation
	/// and TeamBattleUserStatus all reuse this type.
	/// </summary>
	public class EventCp
	{
		[Donuts.Datas.JsonField] public long numPoint { get; private set; }
		[Donuts.Datas.JsonField] public long maxPoint { get; private set; }
		[Donuts.Datas.JsonField] public long recoveryTime { get; private set; }
	}

	/// <summary>
	/// Groups the team's own status, recent attack logs and the team ranking rows.
	/// </summary>
	public class TeamBattleTop
	{
		[Donuts.Datas.JsonField] public TeamBattleTeamStatus teamBattleTeamStatus { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleAttackLog[] teamBattleAttackLogList { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRanking[] teamBattleRankingList { get; private set; }
	}

	public class TeamBattleRanking
	{
		[Donuts.Datas.JsonField] public long rank { get; private set; }
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long point { get; private set; }
	}

	/// <summary>
	/// Spelled readerFaceId, unlike leaderFaceId in TeamBattleAttackList, so code reading the face
	/// id must use this spelling for logs.
	/// </summary>
	public class TeamBattleAttackLog
	{
		[Donuts.Datas.JsonField] public string userName { get; private set; }
		[Donuts.Datas.JsonField] public long level { get; private set; }
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long readerFaceId { get; private set; }
		[Donuts.Datas.JsonField] public long getTeamPoint { get; private set; }
		[Donuts.Datas.JsonField] public long attackPoint { get; private set; }
		[Donuts.Datas.JsonField] public long rivalTeam { get; private set; }
	}

	/// <summary>
	/// The team's rank and points, plus a teamStatus code with its end time.
	/// </summary>
	public class TeamBattleTeamStatus
	{
		[Donuts.Datas.JsonField] public long rank { get; private set; }
		[Donuts.Datas.JsonField] public long teamPoint { get; private set; }
		[Donuts.Datas.JsonField] public long teamStatus { get; private set; }
		[Donuts.Datas.JsonField] public long teamStatusEndTime { get; private set; }
	}

	/// <summary>
	/// Pre-fight data: the battleId, the rival's status and unit, and the user's EventCp.
	/// </summary>
	public class ResTeamBattlePreparation : BaseResponse
	{
		public static string ApiName = "teambattle/preparation";

		[Donuts.Datas.JsonField] public long battleId { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRivalStatus teamBattleRivalStatus { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRivalUnit teamBattleRivalUnit { get; private set; }
		[Donuts.Datas.JsonField] public EventCp eventCp { get; private set; }
	}

	public class TeamBattleRivalUnit
	{
		[Donuts.Datas.JsonField] public string unitName { get; private set; }
		[Donuts.Datas.JsonField] public TeamBattleRivalUnitCard[] teamBattleRivalUnitCardList { get; private set; }
	}

	/// <summary>
	/// Rival card with its id, face, attack and HP on top of the inherited base fields.
	/// </summary>
	public class TeamBattleRivalUnitCard : TeamBattleUnitCardBase
	{
		[Donuts.Datas.JsonField] public long cardId { get; private set; }
		[Donuts.Datas.JsonField] public long faceId { get; private set; }
		[Donuts.Datas.JsonField] public long atk { get; private set; }
		[Donuts.Datas.JsonField] public long hp { get; private set; }
	}

	public class TeamBattleRivalStatus
	{
		[Donuts.Datas.JsonField] public long userId { get; private set; }
		[Donuts.Datas.JsonField] public string userName { get; private set; }
		[Donuts.Datas.JsonField] public long level { get; private set; }
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long unitAtk { get; private set; }
		[Donuts.Datas.JsonField] public long unitHp { get; private set; }
	}

	/// <summary>
	/// Post-battle outcome: event results, achievement and streak reward lists, gained experience
	/// and money, a level-up flag and the updated user status.
	/// </summary>
	public class ResTeamBattleResult : BaseResponse
	{
		public static string ApiName = "teambattle/result";

		[Donuts.Datas.JsonField] public TeamBattleEventResult teamBattleEventResult { get; private set; }
		[Donuts.Datas.JsonField] public EventReward[] rewardEventAchieveList { get; private set; }
		[Donuts.Datas.JsonField] public EventReward[] rewardEventStraightWinsList { get; private set; }
		[Donuts.Datas.JsonField] public long getExp { get; private set; }
		[Donuts.Datas.JsonField] public bool levelUpFlg { get; private set; }
		[Donuts.Datas.JsonField] public long getMoney { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForTeamBattleResult userStatus { get; private set; }
	}

	/// <summary>
	/// User fields returned with a team battle result, including charisma, its maximum and its
	/// recovery time.
	/// </summary>
	public class UserStatusForTeamBattleResult
	{
		[Donuts.Datas.JsonField] public long level { get; private set; }
		[Donuts.Datas.JsonField] public long exp { get; private set; }
		[Donuts.Datas.JsonField] public long money { get; private set; }
		[Donuts.Datas.JsonField] public long charisma { get; private set; }
		[Donuts.Datas.JsonField] public long maxCharisma { get; private set; }
		[Donuts.Datas.JsonField] public long charismaRecoveryTime { get; private set; }
	}

	/// <summary>
	/// Gained points sit next to running totals here: userEventPoint against getUserEventPoint,
	/// plus team points, streak and the bonus-time flag.
	/// </summary>
	public class TeamBattleEventResult
	{
		[Donuts.Datas.JsonField] public long matchResultType { get; private set; }
		[Donuts.Datas.JsonField] public long userEventPoint { get; private set; }
		[Donuts.Datas.JsonField] public long getUserEventPoint { get; private set; }
		[Donuts.Datas.JsonField] public long eventRanking { get; private set; }
		[Donuts.Datas.JsonField] public long getTeamPoint { get; private set; }
		[Donuts.Datas.JsonField] public long attackTeamPoint { get; private set; }
		[Donuts.Datas.JsonField] public long straightWins { get; private set; }
		[Donuts.Datas.JsonField] public bool isBonusTime { get; private set; }

	}

	/// <summary>
	/// Entry teams, each with rank, limitedStatus and whether the user has entered it.
	/// </summary>
	public class ResTeamBattleTeamList : BaseResponse
	{
		public static string ApiName = "teambattle/team/list";

		[Donuts.Datas.JsonField] public TeamBattleEntryTeam[] teamBattleEntryTeamList { get; private set; }
	}

	public class TeamBattleEntryTeam
	{
		[Donuts.Datas.JsonField] public long team { get; private set; }
		[Donuts.Datas.JsonField] public long rank { get; private set; }
		[Donuts.Datas.JsonField] public long limitedStatus { get; private set; }
		[Donuts.Datas.JsonField] public bool isEntry { get; private set; }
	}

	/// <summary>
	/// Declares only its path and adds no fields of its own.
	/// </summary>
	public class ResTeamBattleTeamSelect : BaseResponse
	{
		public static string ApiName = "teambattle/team/select";

	}

	/// <summary>
	/// Returns the edited team battle unit as a UserEventUnit.
	/// </summary>
	public class ResTeamBattleUnitEdit : BaseResponse
	{
		public static string ApiName = "teambattle/unit/edit";

		[Donuts.Datas.JsonField] public UserEventUnit teamBattleUserUnit { get; private set; }
	}

	/// <summary>
	/// Tutorial character pick: the user's card count and the resulting card list.
	/// </summary>
	public class ResTutorialCharacterSelect : BaseResponse
	{
		public static string ApiName = "tutorial/chara";

		[Donuts.Datas.JsonField] public UserStatusForTutorialCharacterSelect userStatus { get; private set; }
		[Donuts.Datas.JsonField] public UserCard[] userCardList { get; private set; }
	}

	public class UserStatusForTutorialCharacterSelect
	{
		[Donuts.Datas.JsonField] public long cardNum { get; private set; }
	}

	public class ResTutorialEnd : BaseResponse
	{
		public static string ApiName = "tutorial/end";
	}

	public class ResTutorialPlayerName : BaseResponse
	{
		public static string ApiName = "tutorial/name";
	}

	/// <summary>
	/// Like ResTutorialEnd and ResTutorialPlayerName, declares only its path.
	/// </summary>
	public class ResTutorialPlayerType : BaseResponse
	{
		public static string ApiName = "tutorial/type";
	}

	/// <summary>
	/// Type change result: the updated card, the user's units and event units, and the profile card
	/// id.
	/// </summary>
	public class ResTypeChangeResult : BaseResponse
	{
		public static string ApiName = "produce/change/result";

		[Donuts.Datas.JsonField] public UserCardForTypeChangeResult userCard { get; private set; }
		[Donuts.Datas.JsonField] public UserUnitForTypeChangeResult[] userUnitList { get; private set; }
		[Donuts.Datas.JsonField] public UserEventUnit[] userEventUnitList { get; private set; }
		[Donuts.Datas.JsonField] public UserStatusForTypeChangeResult userStatus { get; private set; }
	}

	public class UserCardForTypeChangeResult
	{
		[Donuts.Datas.JsonField] public long userCardId { get; private set; }
		[Donuts.Datas.JsonField] public long cardId { get; private set; }
		[Donuts.Datas.JsonField] public long level { get; private set; }
		[Donuts.Datas.JsonField] public long exp { get; private set; }
		[Donuts.Datas.JsonField] public long hp { get; private set; }
		[Donuts.Datas.JsonField] public long atk { get; private set; }
	}

	public class UserStatusForTypeChangeResult
	{
		[Donuts.Datas.JsonField] public long profileCardId { get; private set; }
	}

	/// <summary>
	/// A unit id with its list of unit cards.
	/// </summary>
	public class UserUnitForTypeChangeResult
	{
		[Donuts.Datas.JsonField] public long userUnitId { get; private set; }
		[Donuts.Datas.JsonField] public UnitCard[] unitCardList { get; private set; }
	}

	/// <summary>
	/// The edited unit, plus the unit ids held in the main, appeal and defense slots.
	/// </summary>
	public class ResUnitEditResult : BaseResponse
	{
		public static string ApiName = "unit/edit";

		[Donuts.Datas.JsonField] public UserUnit userUnit { get; private set; }
		[Donuts.Datas.JsonField] public long mainUnitId { get; private set; }
		[Donuts.Datas.JsonField] public long appealUnitId { get; private set; }
		[Donuts.Datas.JsonField] public long defenseUnitId { get; private set; }
	}

	/// <summary>
	/// Resource update manifest: a revision, lists of files to modify, to modify one by one, or to
	/// delete, and the download host settings.
	/// </summary>
	public class ResUpdateResource : ResDownloadBase
	{
		public static string ApiName = "setup/resource/result";
		[Donuts.Datas.JsonField] public long revision { get; private set; }
		[Donuts.Datas.JsonField] public string[] modifyList { get; private set; }
		[Donuts.Datas.JsonField] public string[] oneByOneModifyList { get; private set; }
		[Donuts.Datas.JsonField] public string[] deleteList { get; private set; }
		[Donuts.Datas.JsonField] public DownloadConfig downloadConfig { get; private set; }
	}

	/// <summary>
	/// Download host settings: domain, subDomain and the path used for one-by-one downloads.
	/// </summary>
	public class DownloadConfig
	{
		[Donuts.Datas.JsonField] public string domain { get; private set; }
		[Donuts.Datas.JsonField] public string subDomain { get; private set; }
		[Donuts.Datas.JsonField] public string oneByOneDownloadPath { get; private set; }
	}

	/// <summary>
	/// Item use result: charisma with its recovery time, the item's state after use and ticketNum.
	/// </summary>
	public class ResUseItem : BaseResponse
	{
		public static string ApiName = "item/result";
		[Donuts.Datas.JsonField] public UserStatusForUseItem userStatus { get; private set; }
		[Donuts.Datas.JsonField] public UserItem userItem { get; private set; }
		[Donuts.Datas.JsonField] public long ticketNum { get; private set; }
	}

	public class UserStatusForUseItem
	{
		[Donuts.Datas.JsonField] public long charisma { get; private set; }
		[Donuts.Datas.JsonField] public long charismaRecoveryTime { get; private set; }
	}

	/// <summary>
	/// Takes all its fields from ResChangeCoinBase and adds only its path.
	/// </summary>
	public class ResVerifyReceiptResult : ResChangeCoinBase
	{
		public static string ApiName = "payment/result";
	}
}
