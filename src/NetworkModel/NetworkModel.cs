/*
 * Defines the data objects that hold server API responses: live stage start, unit, result and
 * panic top, plus login. It also defines the client-side records for units, cards, items,
 * potentials and user status that those responses carry. Properties marked JsonField have private
 * setters, so values change only through the few Update or Set methods shown. Derived properties
 * read master tables or the Player singleton on first access and cache the result in a private
 * field; ClearCache and ClearMasterCache reset those caches. UserUnit and UserCard also compute
 * tension, live attack, sparkle probability and sale price from these records.
 */
namespace NetworkModel
{
	using Donuts.Datas;
	using Donuts.Network;
	using Donuts.UI;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.Scripting;
	public class UserAchieve
	{
		[JsonField]
		public long achieveType { get; private set; }// 実績種別ID
		[JsonField]
		public long highValue { get; private set; }// 最高値
		[JsonField]
		public long highRank { get; private set; }// 達成ランク
	}

	/// <summary>
	/// Panic tune settings returned inside ResLiveStageUnit, together with a playable flag and a
	/// revision number for the settings.
	/// </summary>
	public class PanicTuneInfo
	{
		[JsonField]
		public PanicTune[] selectablePanicTuneList { get; private set; }// 楽曲パニック設定リスト
		[JsonField]
		public bool isPlayable { get; private set; }// 選曲可能フラグ
		[JsonField]
		public long revision { get; private set; }// 楽曲パニック設定リビジョン	楽曲パニック設定変更時に加算。楽曲パニック設定取扱ステージではおかぬし（005_010）ステージIDを利用。
	}

	/// <summary>
	/// Response model for the endpoint named by ApiName; the static ApiName string pairs this type
	/// with its request path.
	/// </summary>
	public class ResLiveStageResult : BaseResponse
	{
		public static string ApiName = "live/result";
		[JsonField]
		public CardReward[] cardRewardList { get; private set; }// カード報酬リスト	値が入ったままになっているためアクセスは空か否かで行うこと
		[JsonField]
		public long getFriendPoint { get; private set; }// 取得フレンドポイント	フリライは囲い人数上昇０なら
		[JsonField]
		public long getExp { get; private set; }// 取得姉ドル経験値
		[JsonField]
		public bool levelUpFlg { get; private set; }// レベルアップフラグ	LVUPの場合はレベルMAXまで上げ幅をアニメーションで演出
		[JsonField]
		public long getMoney { get; private set; }// 取得お金
		[JsonField]
		public GetCardForLiveStageResult[] getCardList { get; private set; }// 取得カードリスト
		[JsonField]
		public UserCard[] userCardList { get; private set; }// ユーザカードリスト	更新（姉ドル経験値、インティメイトポイント）されたもののみ
		[JsonField]
		public EventPointInfo eventPointInfo { get; private set; }// イベントポイント獲得情報
		[JsonField]
		public UserStatusForLiveStageResult userStatus { get; private set; }
		[JsonField]
		public UserEventStatusForNextNumberLiveResult userEventStatus { get; private set; }
		[JsonField]
		public bool isMaxMode { get; private set; }// MaxModeで遊んだフラグ
		[JsonField]
		public bool[] isNewPlayablePanicTuneDifficultyList { get; private set; }// 楽曲パニック設定解放情報	解放された楽曲パニック設定には演出（NEW!!等）を入れること
		[JsonField]
		public MultiPanicInfo multiPanicInfo { get; private set; }// マルチパニックライブ情報	パニックライブの場合、必ず返却。パニックライブでない場合、null
		[JsonField]
		public CardLimitedInfo cardLimitedInfo { get; private set; }// 可変レアリティ情報（daily_hackathonハッカソンでは未使用）	可変レアリティでない場合、nullで返却
		[JsonField]
		public IngStatusForExlive ingStatus { get; private set; }// イベンス情報	イベスの場合、必ず返却。イベスでない場合、null
		[JsonField]
		public RewardPopupData[] rewardPopupList { get; private set; }// 報酬ポップアップリスト
	}

	// シナリオ開放条件のために姉ドル毎のレアリティを名前に保持する
	public class GetCardForLiveStageResult : GetCard
	{
		[JsonField]
		public bool rareFlg { get; private set; }// レアフラグ
	}

	// イベントポイント獲得情報
	public class EventPointInfo : LiveStageEventInfoBase
	{
		[JsonField]
		public string eventItemName { get; private set; }// イベントアイテム名	※ hack api終了 （通常APIに統合する）
		[JsonField]
		public long getUserEventItem { get; private set; }// 獲得イベントアイテム数	※ hack api終了 （通常APIに統合する）
		[JsonField]
		public long userEventItem { get; private set; }// ユーザのイベントアイテム数	※ hack api終了 （通常APIに統合する）
		[JsonField]
		public long userEventRanking { get; private set; }// 現在順位	※ hack api終了 （通常APIに統合する）
	}

	// ライブ後処理・イベントポイント情報
	public class LiveStageEventInfoBase
	{
		[JsonField]
		public long getUserEventPoint { get; private set; }// 獲得イベントポイント数
		[JsonField]
		public long userEventPoint { get; private set; }// ユーザのイベントポイント数
		[JsonField]
		public EventReward[] rewardEventPointList { get; private set; }// イベントポイントボーダー達成報酬リスト	空配列の場合はボーダー未達成、以下要素持ち配列の場合はボーダー達成
		[JsonField]
		public EventReward nextRewardEventPoint { get; private set; }// 対象イベントの次回目標報酬ポイント	ボーダー達成時、「ユーザのイベントポイント数」以上のうち一番「border」値が低いもの。ボーダー未達成は一番低い「border」値が入る。
	}
	public class EventReward : RewardItem
	{
		[JsonField]
		public long border { get; private set; }// イベントポイントボーダー値	イベント毎に設定した合計ポイント数
	}

	// カード報酬リスト
	public class CardReward
	{
		[JsonField]
		public long userCardId { get; private set; }// ユーザカードID
		[JsonField]
		public long intimatePoint { get; private set; }// インティメイトポイント	取得後の値
		[JsonField]
		public long getIntimatePoint { get; private set; }// 取得インティメイトポイント
		[JsonField]
		public long maxIntimateRewardGet { get; private set; }// 姉ドルMAXインティメイト報酬取得フラグ	0:未受取、1：受取済み
		[JsonField]
		public long maxIntimateScenario { get; private set; }// マックスインティメイト時後ストーリーフラグ	0:無、1：あり
		[JsonField]
		public long maxIntimatePoint { get; private set; }// MAXインティメイト判定
		[JsonField]
		public long maxIntimateRewardKind { get; private set; }// マックスインティメイト報酬種別ID
		[JsonField]
		public long rewardNum { get; private set; }// マックスインティメイト報酬数
		[JsonField]
		public long newAtkPoint { get; private set; }// 新攻撃力（インティメイトポイントによってボーナスが加算された値）
		[JsonField]
		public long newHpPoint { get; private set; }// 新HP（インティメイトポイントによってボーナスが加算された値）
		public UnitMember Icon { get; set; }
	}

	/// <summary>
	/// User status snapshot returned after a live; it carries a subset of the fields that
	/// UserStatus holds.
	/// </summary>
	public class UserStatusForLiveStageResult
	{
		[JsonField]
		public long level { get; private set; }// ユーザレベル
		[JsonField]
		public long exp { get; private set; }// ユーザ経験値
		[JsonField]
		public long charisma { get; private set; }
		[JsonField]
		public long maxCharisma { get; private set; }
		[JsonField]
		public long money { get; private set; }// 所持金
		[JsonField]
		public long friendPoint { get; private set; }// 所持フレンドポイント	スカウトでは通常時ポップアップでフレンドポイント額が正しくなくてもよい（ダメージがポップアップで表示されるため）、ただしポップアップ表示後は正しい値であること
		[JsonField]
		public long cardNum { get; private set; }// 所持カード数	クライアント側の計算を反映する
		[JsonField]
		public long maxFriendNum { get; private set; }// フレンド最大数
		[JsonField]
		public long charismaRecoveryTime { get; private set; }
	}

	public class ResLiveStageStart : BaseResponse
	{
		public static string ApiName = "live/start";
		[JsonField]
		public long playId { get; private set; }// プレイID
		[JsonField]
		public long musicId { get; private set; }// 楽曲ID
		[JsonField]
		public long difficulty { get; private set; }// 難易度	1:EASY,2:NORMAL,3:HARD,99:MAX	※ ライブ開始時にmusicId、難易度でDBのlive_senario_group.csm_class、live_senario_group.csm_levelより各リスト、数値が誤っていれば適切にし
		[JsonField]
		public long unitTotalTension { get; private set; }// ユニットの合計テンション数値	※ テンションの計算はライブ開始APIで行なう
		[JsonField]
		public Group[] groupList { get; private set; }// グループリスト
		[JsonField]
		public UnitMember[] unitMemberList { get; private set; }// ユニットメンバーリスト	※　ユニット画面でセンターとして設定されているUnitMemberを先頭に保持	0設定時はデフォルトの時点にて母、妹ドルとも
		[JsonField]
		public UserStatusForPointChange userStatus { get; private set; }
	}

	/// <summary>
	/// One member of a live unit. Master, CharaId and FaceId treat a cardId of 0 as an empty slot,
	/// and in that case they skip the master lookup entirely.
	/// </summary>
	public class UnitMember
	{
		[JsonField]
		public long memberNumber { get; private set; }// メンバー設定番号 0:母ドル、1,2..:妹ドル
		[JsonField]
		public long userCardId { get; private set; }// ユーザカードID	ユーザが管理するユニークな識別用ID
		[JsonField]
		public long cardId { get; private set; }// カードID
		public Texture2D FaceTexture { get; private set; }
		public Texture2D BaseTexture { get; private set; }
		/// <summary>
		/// Cache for Master. It stays null while cardId is 0, so every later access with an empty
		/// slot still returns null without a lookup.
		/// </summary>
		private CardMaster master = null;
		public CardMaster Master
		{
			get
			{
				if (this.master == null && this.cardId != 0)
				{
					this.master = CardMaster.GetByPK(this.cardId);
				}
				return this.master;
			}
		}
		/// <summary>
		/// Both properties return 0 for an empty slot, so texture paths built from FaceId still
		/// format as 00000 instead of reading a null Master.
		/// </summary>
		public int CharaId { get { return this.cardId != 0 ? this.Master.CharacterId : 0; } }
		public int FaceId { get { return this.cardId != 0 ? this.Master.FacialImageId : 0; } }

		/// <summary>
		/// Only queues two texture loads. FaceTexture and BaseTexture stay null until the TaskQueue
		/// runs, and then each callback assigns its own property.
		/// </summary>
		public void LoadLiveStageTextures (TaskQueue task)
		{
			{	// 顔
				// FaceId is zero-padded to five digits. For example, FaceId 42 gives
				// "inis_card_Face_00042.png.enc".
				string path = string.Format ("inis_card_Face_{0}.png.enc", this.FaceId.ToString ("00000"));
				task.EnqueueLoadTexture (path, (t) => this.FaceTexture = t);
			}
			{	// ベース
                // The card type picks the base frame. Type 2 gives "inis_card_Base_02_01.png", and
                // an empty slot (type 0) gives "inis_card_Base_00.png".
                var cardType = this.cardId != 0 ? (int)this.Master.CardTypeMaster.LiveCardType : 0;
                string path = "inis_card_Base_0"+(cardType != 0 ? cardType+"_01.png" : "0.png");
                task.EnqueueLoadTexture (path, (t) => this.BaseTexture = t);
			}
		}
	}

	/// <summary>
	/// Time values for one live group. By the field notes, the live moves on once both values reach
	/// 0.
	/// </summary>
	public class Group
	{
		[JsonField]
		public long normalTimeValue { get; private set; }// 母ドル単独ライブ時間	※ 両方0になった時にNumberShotに入って終了
		[JsonField]
		public long sistersTimeValue { get; private set; }// 母妹ドルライブ時間	※ 両方0になった時にNumberShotに入って終了
	}

	public class ResLiveStageUnit : BaseResponse
	{
		public static string ApiName = "live/unit";
		[JsonField]
		public string message { get; private set; }// 現在のイベント進行状況メッセージ
		[JsonField]
		public EventInfo eventInfo { get; private set; }// 現在開始中のイベント情報	※　クライアント側イベント４日目からが決戦になるのでHARD
		[JsonField]
		public UserEventStatusForNextNumberLive userEventStatus { get; private set; }//(取得済みScoreなど)
		[JsonField]
		public PanicTuneInfo panicTuneInfo { get; private set; }// 楽曲パニック設定情報
	}

	// exlive/panic/top API
	public class ResMultiPanicLiveTop : BaseResponse
	{
		/// <summary>
		/// Only previousPlaceId shows whether the user has played before: place numbers start at 1,
		/// so 0 means never played.
		/// </summary>
		public static string ApiName = "exlive/panic/top";
		[JsonField]
		public long previousPlaceId { get; private set; }// 前回遊んでいた最高順位（順位は1スタートなので 0 で一度も遊んでいない状態）
		[JsonField]
		public long previousScore { get; private set; }// (previousPlaceIDが入っていれば）前回スコア（ポータルページに戻ったタイミングで消えるようにクライアントでserialize の対象から除外している）
		[JsonField]
		public string rankingUrl { get; private set; }// ランキング画面の URL
		[JsonField]
		public string rewardUrl { get; private set; }// 報酬確認画面の URL（母チケットがシリアルコードになった時に変更する）
	}

	// チュートリアル
	public class Tutorial
	{
		[JsonField]
		public bool tutorialFlg { get; private set; }// チュートリアルフラグ	0:OFF（タイムアウト）、1:ON
		[JsonField]
		public long tutorialId { get; private set; }// チュートリアルID	1: マジックチュートリアル、2：スカウトチュートリアル、3:ミッションチュートリアル
	}

	// login API
	public class ResLogin : BaseResponse
	{
		/// <summary>
		/// The login response carries the bulk of the user's state: status, cards, potentials,
		/// units, items, ornaments and download settings.
		/// </summary>
		public static string ApiName = "login";
		[JsonField]
		public UserStatus userStatus { get; private set; }// ユーザステータス
		[JsonField]
		public UserCard[] userCardList { get; private set; }// ユーザカードリスト
		[JsonField]
		public UserCardPotential[] userCardPotential { get; private set; }// ユーザカードポテンシャル
		[JsonField]
		public UserUnit[] userUnitList { get; private set; }// ユーザユニットリスト
		[JsonField]
		public UserEventUnit[] userEventUnitList { get; private set; }// ユーザイベントユニットリスト
		[JsonField]
		public UserItem[] userItemList { get; private set; }// ユーザアイテムリスト
		[JsonField]
		public long charismaRecoverySecond { get; private set; }// カリスマ回復までの残り秒数
		[JsonField]
		public UserCardSell userCardSell { get; private set; }// スカウトの逸般設定情報	nullの場合でも動くように変更（しかしDBにはあるべき）
		[JsonField]
		public long[] deleteFirstViewList { get; private set; }// カード・新規既読既読演出フラグOFFリスト
		[JsonField]
		public DownloadConfig downloadConfig { get; private set; }// ダウンロード設定
		[JsonField]
		public UserOrnament[] userOrnamentList { get; private set; }
		[JsonField]
		public IngCharacterBase[] ingCharacterList { get; private set; }
	}
	// スカウトの逸般設定
	public class UserCardSell
	{
		/// <summary>
		/// Sale price settings used by UserCard.GetPrice. When this object is absent, GetPrice
		/// falls back to the master's rarity price table.
		/// </summary>
		[JsonField]
		public long version { get; private set; }// 最大値	スカウト排出率計算  ※ 仕様訂正
		[JsonField]
		public Param[] paramList { get; private set; }// 各係数情報	スカウト逸般設定情報
		[JsonField]
		public Rarity[] rarityList { get; private set; }// スカウト設定情報	スカウト逸般設定情報
		[JsonField]
		public DesignatedCard[] designatedCardList { get; private set; }// 個別スカウト指定設定情報	スカウト逸般設定情報
	}
	/// <summary>
	/// A fixed sale price for one card ID. GetPrice returns designatedCardValue as-is and skips the
	/// rarity and parameter formula.
	/// </summary>
	public class DesignatedCard
	{
		[JsonField]
		public long designatedCardId { get; private set; }// カードID
		[JsonField]
		public long designatedCardValue { get; private set; }// スカウト設定情報
	}
	/// <summary>
	/// Base sale value for one rarity ID. GetPrice takes the first entry whose rarityId equals the
	/// card master's RarityId.
	/// </summary>
	public class Rarity
	{
		[JsonField]
		public long rarityId { get; private set; }// レアリティ	数値	６は母ドル以外、７は母ドル
		[JsonField]
		public long rarityValue { get; private set; }// スカウト設定情報
	}
	/// <summary>
	/// One pricing coefficient. GetPrice reads paramId 0 as the base and paramId 1 as the per-level
	/// addition.
	/// </summary>
	public class Param
	{
		[JsonField]
		public long paramId { get; private set; }// 係数ID	数値
		[JsonField]
		public long paramValue { get; private set; }// 各係数情報	※小数点以下第3位切捨て形式の整数値にして設定する	※パーセント値は10倍の値にして設定する	※瞬間発動確率も10倍の値にして設定する
	}
	/// <summary>
	/// One owned item stack. Master is looked up from ItemMaster by itemId on first access and then
	/// reused.
	/// </summary>
	public class UserItem
	{
		private ItemMaster master = null;
		[JsonField]
		public long itemId { get; private set; }// アイテムID
		[JsonField]
		public long itemNum { get; private set; }// アイテム数
		public ItemMaster Master {
			get {
				if (this.master == null) {
					this.master = ItemMaster.GetByPK (this.itemId);
				}
				return this.master;
			}
		}
		/// <summary>
		/// The only way to change itemNum after deserialization, since its setter is private.
		/// </summary>
		public void SetItemNumber(long itemNumber)
		{
			this.itemNum = itemNumber;
		}
		/// <summary>
		/// Drops the cached master, so the next Master access looks it up again by itemId.
		/// </summary>
		public void ClearMasterCache()
		{
			this.master = null;
		}
	}
	public class UserEventUnit : UserUnitBase
	{
		/// <summary>
		/// Gives an event unit with an empty card array, so code that walks unitCardList finds no
		/// cards instead of a null.
		/// </summary>
		public static UserEventUnit CreateDummy()
		{
			var dummy = new UserEventUnit ();
			dummy.unitCardList = new UnitCard[0];
			return dummy;
		}
	}
	/// <summary>
	/// A deck of up to GroupCount groups with PositionCount positions each. MaxCount (9) equals 3 ×
	/// 3 and is used to pad empty slots in the tension formula.
	/// </summary>
	public class UserUnit : UserUnitBase
	{
		public const int GroupCount = 3;// 1ユニットあたりのグループ数
		public const int PositionCount = 3;// 一グループあたりのポジション数
		/// <summary>
		/// Cached 1-based rank of this unit among the player's units. A value of 0 means not yet
		/// computed.
		/// </summary>
		private int unitId = 0;// ユニークではあるが一部を抜粋してUNIT番号としてるからintにしちゃった・・・
		[JsonField]
		public long userUnitId { get; private set; }// ユーザユニットID
		[JsonField]
		public long unitFlg { get; private set; }// ユニットフラグ
		public static int MaxCount { get { return 9; }}
		/// <summary>
		/// The rank counts units whose userUnitId is less than or equal to this one. For IDs 105,
		/// 230 and 410, unit 230 gets 2 and UnitIdString gives "UNIT-02". The value is cached once
		/// nonzero and is not recomputed if the list changes later.
		/// </summary>
		public int UnitId {
			get { 
				if (unitId == 0) {
					unitId = Donuts.Common.SingletonBase<Player>.Instance.UserUnitList.Count(u => u.userUnitId <= this.userUnitId);
				}
				return unitId;
			}
		}
		public string UnitIdString { get { return "UNIT-"+this.UnitId.ToString("00"); }}
		public bool IsMain { get { return this.HasFlag(UnitFlag.Main); }}
		public bool IsAppeal { get { return this.HasFlag(UnitFlag.Appeal); }}
		public bool IsDefense { get { return this.HasFlag(UnitFlag.Defense); }}
		/// <summary>
		/// Each flag is moved exclusively: the bit is first cleared from every unit in the player's
		/// list and then set on this unit alone.
		/// </summary>
		public void SetFlag(UnitFlag flag) {
			Donuts.Common.SingletonBase<Player>.Instance.UserUnitList.ForEach(u => u.unitFlg &= ~(int)flag);
			this.unitFlg |= (int)flag;
			// Making a unit Main also moves it to the front of the player's unit list. The
			// reordered array is handed to UpdateUnitList.
			if (flag == UnitFlag.Main) {
				var units = Donuts.Common.SingletonBase<Player>.Instance.UserUnitList.ToList();
				units.Remove(this);
				units.Insert(0, this);
				Donuts.Common.SingletonBase<Player>.Instance.UpdateUnitList(units.ToArray());
			}
		}
		/// <summary>
		/// Any shared bit counts, so a flag value with several bits set matches a unit that has any
		/// one of them.
		/// </summary>
		public bool HasFlag(UnitFlag flag) { return (this.unitFlg & (int)flag) > 0; }
		//長期施策
		public int CalculateTension() {
			// Tension is 0 for a unit with no active cards. Otherwise each empty slot counts as
			// 350 HP. Example: 5 cards with HP totaling 10000 give 10000 + 4 × 350 = 11400, and
			// 11400 / 100 + 200 = 314.
			var unit = this.ActiveList.ToArray();
			if (!unit.Any()) {
				return 0;
			}
			var total = unit.Sum(c => c.UserCard.GetHP(true));
			total += (MaxCount - unit.Length) * 350;
			// The total is cast to int before dividing by 100, so the division truncates. For
			// example, 11499 still gives 114.
			return (int)total / 100 + 200;
		}
		/// <summary>
		/// Sums attack over every group and position, with bonuses from the group leader, an
		/// optional guest and the chart type. Returns 0 when the unit has no active cards.
		/// </summary>
		public int CalculateLiveStageAtk(Chart chart, Guest guest = null)
		{
			if (!this.ActiveList.Any()) {
				return 0;
			}
			// The chart type is matched to LiveCardType by its enum name, so both enums need the
			// same member names.
			var chartType = chart.Type.ToString ().ToEnum<LiveCardType> ();
			var chartRate = 1.4f;// 属性倍率。チャートの属性(Cu,Co,Pa)に応じて、リーダースキルの属性(Cu,Co,Pa→Cu,Co,Pa)またはゲストスキルの属性(Cu,Co,Pa→Cu,Co,Pa)に合致する場合は1.4倍。但し、各自持っている属性(カード属性・スキル属性)による倍率と相乗はしない。
			// Each group's sum is truncated to int separately and then added. Groups are numbered
			// 1 to GroupCount, which is why guest.groupLeaderList is read at index group - 1.
			return Enumerable.Range(1, UserUnit.GroupCount).Sum(group => 
 			{
				// 各グループのリーダーの属性、倍率取得
				var leaderType = LiveCardType.notype;
				var leaderRate = 0f;
				// Position 1 is the group leader. Without a leader, leaderType stays notype and
				// leaderRate stays 0. The leader's Effect is a percentage: 20 gives a bonus of
				// 0.2.
				var leader = this.GetCardFromPosition(group, 1);
				if (leader != null && leader.userCardId > 0) {
					var m = leader.Master;
					leaderType = m.CardTypeMaster.LiveCardType;
					leaderRate = m.LiveSkillLeaderMaster.Effect / 100f;
				}
				// ゲストの属性、倍率取得
				var guestType = LiveCardType.notype;
				var guestRate = 0f;
				// The guest's bonus comes from the card master for that group's leader. A friend
				// guest's rate is raised by 10%, so 0.2 becomes 0.22. If the master is missing,
				// the rate stays 0 and the raise changes nothing.
				if (guest != null) {
					var m = CardMaster.GetByPK(guest.groupLeaderList[group - 1]);
					if (m != null) {
						guestType = m.CardTypeMaster.LiveCardType;
						guestRate = m.LiveSkillLeaderMaster.Effect / 100f;
					}
					if (guest.IsFriend) {	// フレンドゲストのゲスト効果1.1倍
						guestRate *= 1.1f;
					}
				}
				return (int)Enumerable.Range(1, UserUnit.PositionCount).Sum(position => {
					var c = this.GetCardFromPosition(group, position);
					// An empty position contributes a flat 150 attack.
					if (c == null || c.userCardId == 0) {
						return 150f;
					}
					var cType = c.Master.CardTypeMaster.LiveCardType;
					// Leader and guest bonuses add to the base rate 1. The chart bonus multiplies
					// the result. Example: atk 1000 with a matching leader (0.2) and a matching
					// chart gives 1.2 × 1000 × 1.4 = 1680.
					var rate = 1 + (cType != leaderType ? 0 : leaderRate) + (cType != guestType ? 0 : guestRate);
					return rate * c.UserCard.GetAtk(true) * (cType != chartType ? 1 : chartRate);
				});
			});
		}
	}

	/// <summary>
	/// One slot of a unit. The card it refers to is resolved through the Player singleton's card
	/// list and then cached.
	/// </summary>
	public class UnitCard
	{
		[JsonField]
		public long group { get; private set; }// グループ
		[JsonField]
		public long position { get; private set; }// ポジション
		[JsonField]
		public long userCardId { get; private set; }// ユーザカードID
		private UserCard userCard = null;
		public UserCard UserCard {
			get {
				if (this.userCard == null) {
					// First throws InvalidOperationException when no card in the player's list has
					// this userCardId. The found card is cached even if the list changes later.
					this.userCard = Donuts.Common.SingletonBase<Player>.Instance.UserCardList.First (c => c.userCardId == this.userCardId);
				}
				return this.userCard;
			}
		}
		/// <summary>
		/// Returns null for an empty slot (userCardId 0) without resolving UserCard.
		/// </summary>
		public CardMaster Master { get { return this.userCardId != 0 ? this.UserCard.Master : null; } }
	}

	// ユーザカードポテンシャル
	public class UserCardPotential
	{
		[JsonField]
		public long potentialGroup { get; private set; }// ポテンシャルグループ
		[JsonField]
		public Potential[] potentialList { get; private set; }// カード別ポテンシャル
		/// <summary>
		/// Potentials rebuilt in master order on first access, then reused.
		/// </summary>
		private List<Potential> orderedList = null;
		public List<Potential> PotentialList {
			get {
				if (this.orderedList != null) {
					return this.orderedList;
				}
				// Walks every CardMaster in this potential group in master order. This puts the
				// result in picture-book order instead of the server's order.
				this.orderedList = new List<Potential>();
				// 図鑑順になるようMasterでソートしておく
				foreach (var master in MasterBase<CardMaster>.FindAll(m => m.PotentialGroup == this.potentialGroup)) {
					// Array.Find returns null when potentialList has no entry for a master's card
					// type. Such a null is still added, so the list has one entry per master.
					var p = Array.Find(potentialList, delegate(Potential pp) {
						return pp.cardTypeId == master.CardTypeId;
					});
					this.orderedList.Add(p);
				}
				return this.orderedList;
			}
		}
		// 図鑑用にPotentialからMasterを生成
		public CardMaster Master(long cardTypeId)
		{
			// Finds the card master for one card type in this potential group. Returns the Find
			// result for a type with no master.
			return MasterBase<CardMaster>.Find(m => m.PotentialGroup == this.potentialGroup && m.CardTypeId == cardTypeId);
		}
	}

	// カード別ポテンシャル
	public class Potential
	{
		[JsonField]
		public long cardTypeId { get; private set; }// カードタイプID
		/// <summary>
		///  ユーザカード母ドル種別別ポテンシャル	7:BUDDYS
		/// ※カードタイプ別ポテンシャル開放数
		/// </summary>
		[JsonField]
		public long potential { get; private set; }// ポテンシャル
	}

	// ユーザカードリスト
	public class UserCard : UserCardBase
	{
		/// <summary>
		/// Owned card data with cached lookups (Potential, CurrentPotential, LevelMax), a local
		/// lock flag, and the sparkle, price and label helpers.
		/// </summary>
		[JsonField]
		public long userCardId { get; private set; }
		[JsonField]
		public long level { get; private set; }// レベル
		[JsonField]
		public long exp { get; private set; }// 経験値
		[JsonField]
		public long intimatePoint { get; private set; }// インティメイトポイント
		[JsonField]
		public bool newFlg { get; private set; }// 新規フラグ
		[JsonField]
		public long levelMax { get; private set; }// レベルMAX	更新時のみ返却
		/// <summary>
		/// Resolved from the Player singleton by the master's PotentialGroup. While the result is
		/// null, every access repeats the search.
		/// </summary>
		private UserCardPotential potential = null;
		public UserCardPotential Potential
		{
			get
			{
				if (this.potential == null) {
					this.potential = Donuts.Common.SingletonBase<Player>.Instance.UserCardPotential.FirstOrDefault (p => p.potentialGroup == this.Master.PotentialGroup);
				}
				return this.potential;
			}
		}
		private Potential currentPotential = null;
		public Potential CurrentPotential {
			get {
				// Resolved only after Potential is found, by matching the master's CardTypeId.
				// Otherwise it stays null.
				if (this.currentPotential == null && this.Potential != null) {
					this.currentPotential = this.Potential.potentialList.FirstOrDefault (p => p.cardTypeId == this.Master.CardTypeId);
				}
				return this.currentPotential;
			}
		}
		public long LevelMax {
			get {
				// A levelMax of 0 means the server did not send one, since it is returned only on
				// update. The master's MaxLevel is then stored in its place.
				if (this.levelMax == 0) {
					this.levelMax = this.Master.MaxLevel;
				}
				return this.levelMax;
			}
		}
		/// <summary>
		/// Stored on the device through SaveManager, not on the server. The key is the enum name
		/// plus the card ID, for example "cardLocked12345" for card 12345. Any positive stored
		/// value reads as locked.
		/// </summary>
		public bool Locked {
			get {
				return SaveManager.GetInt (SaveKey.cardLocked.ToString () + this.userCardId) > 0;
			}
			set {
				SaveManager.SetInt (SaveKey.cardLocked.ToString () + this.userCardId, value == false ? 0 : 1);
			}
		}
		public float GetExpProgress () {
			return UserCardBase.GetExpProgress (this.level, this.LevelMax, this.exp, this.Master.RarityId);
		}
		/// <summary>
		/// Locked only when a potential record exists and its value is below the master's
		/// SkillPotential. With no record, the leader skill counts as unlocked.
		/// </summary>
		public virtual bool IsLeaderSkillLocked ()
		{
			if (this.CurrentPotential == null) {
				return false;
			}
			return this.CurrentPotential.potential < this.Master.SkillPotential;
		}
		/// <summary>
		/// Resets the master and both potential caches, so the next access to each looks it up
		/// again.
		/// </summary>
		public void ClearCache () {
			ClearMasterCache ();
			this.potential = null;
			this.currentPotential = null;
		}
		/// <summary>
		/// Copies the post-live intimacy, attack and HP from a CardReward onto this card.
		/// </summary>
		public void UpdateFromLiveStage(CardReward reward) {
			this.intimatePoint = reward.intimatePoint;
			this.atk = reward.newAtkPoint;
			this.hp = reward.newHpPoint;
		}
		public CardMaster GetPotentialCard(long cardTypeId)
		{
			return MasterBase<CardMaster>.Find(m => m.PotentialGroup == this.Master.PotentialGroup && m.CardTypeId == cardTypeId);
		}
		// スパークル確率算出式
		public int CalculateSparkleProbability(CardMaster partner)
		{
			// 最大まで上がっていたらスパークルしない
			if (this.LevelMax == this.Master.BreakMaxLevel) {
				// Returns 0 once LevelMax has reached BreakMaxLevel.
				return 0;
			}
			// A partner with Role 1 is the mother material, by the comments. It skips the
			// same-character rule. If this card's rarity order is no higher than the partner's,
			// the result is a flat 100.
			bool partnerIsMom = partner.Role == 1;
			// 通常カード同士はキャラクターが同じでないとスパークルしない
			if (this.Master.CharacterId != partner.CharacterId && !partnerIsMom) {
				return 0;
			}
			// 母素材の場合はスパークルするかどうかはレア度次第でそれ以上いかない
			if (partnerIsMom && this.Master.Rarity.GetOrder() <= partner.Rarity.GetOrder()) {
				return 100;
			}
			// n is the sparkle count so far (LevelMax - MaxLevel), and n1 is that count capped at
			// 10, plus 1. Example: LevelMax 60 and MaxLevel 50 give n = 10 and n1 = 11.
			int n = (int)(this.LevelMax - this.Master.MaxLevel);
			int n1 = Mathf.Min(n, 10) + 1;

			// x and y are tiers from the rarity IDs: RarityId + 1 normally, or RarityId - 3 for
			// gold-plus or S cards. Example: a non-gold RarityId of 3 gives 4.
			int x = !this.Master.IsGoldPlusOrS ? this.Master.RarityId + 1 : this.Master.RarityId - 3;
			int y = !partner.IsGoldPlusOrS ? partner.RarityId + 1 : partner.RarityId - 3;
			// 100スパークル*素材カードのN / 母体カードのN
			if (n >= y / 2 * 10) {
				// The cutoff uses integer division. With y = 4 the cutoff is 4 / 2 × 10 = 20
				// sparkles, so n = 20 or more returns 0.
				return 0;
			}
			// Example with x = y = 4 and n1 = 11: (110 + 40 - 40) / 11 = 10. With no sparkles yet
			// (n1 = 1), the same cards give 110.
			int per = (110 + (y * 10 - x / 2 * 20)) / n1;
			return per;
		}
		/// <summary>
		/// Sale price. When the UserCardSell settings are missing, the master's rarity price table
		/// is used instead of the server formula.
		/// </summary>
		public int GetPrice () {
			if (!Donuts.Common.SingletonBase<Player>.Instance.UserCardSell.IsNotNull ()) {
				// Index 1 of the rarity price table is used when cardId is 0.
				int baseKey = 1;
				if (0 != this.cardId) {
					baseKey = this.Master.RarityId;
				}
				int basePrice = this.Master.RarityMaster.RaritySalePriceBase [baseKey];
				// Example: level 20 with a base price of 300 gives (10 + 20) × 300 / 10 = 900.
				return (int)((10 + this.level) * basePrice / 10);
			}
			var designatedCardSell = Donuts.Common.SingletonBase<Player>.Instance.UserCardSell.designatedCardList;
			// A designated price for this cardId wins outright. If several entries match, the
			// first one is used.
			if (designatedCardSell != null) {
				foreach (var v in designatedCardSell) {
					if (this.cardId == v.designatedCardId) {
						var designatedPrice = v.designatedCardValue;
						return (int)designatedPrice;
					}
				}
			}
			// rarityBase stays 0 when no rarity entry matches, and the price then comes out 0.
			long rarityBase = 0;
			var raritySell = Donuts.Common.SingletonBase<Player>.Instance.UserCardSell.rarityList;
			foreach(var r in raritySell) {
				if(this.Master.RarityId == r.rarityId) {
					rarityBase = r.rarityValue;
					break;
				}
			}
			// At least two parameters are required. With fewer, the price is 0.
			if (Donuts.Common.SingletonBase<Player>.Instance.UserCardSell.paramList.Length < 2) {
				return 0;
			}
			long paramBase = 0;
			long paramLevelPlus = 0;
			var paramSell = Donuts.Common.SingletonBase<Player>.Instance.UserCardSell.paramList;
			// If a paramId repeats, the last entry seen wins.
			foreach (var v in paramSell) {
				if (v.paramId == 0) {
					paramBase = v.paramValue;
				}
				if (v.paramId == 1) {
					paramLevelPlus = v.paramValue;
				}
			}
			// Values are in thousandths. Example: rarityBase 500, paramBase 1000, paramLevelPlus
			// 50 at level 10 gives 500 × 1500 / 1000 = 750.
			int price = (int)(rarityBase *
			            (paramBase + (paramLevelPlus * this.level)) /
			            1000);
			return price;
		}
		/// <summary>
		/// Fills a label/value pair for card list sorting. The sort order picks which stat is shown
		/// and how the value text is aligned.
		/// </summary>
		public void SetStatusText(CardOrder orderType, UnityEngine.UI.Text label, UnityEngine.UI.Text value, bool useIngEffect = false)
		{
			switch (orderType) {
			case CardOrder.Intimate:
				label.text = string.Empty;
				value.text = MessageManager.GetMessage (MessageID.CardListLabelIntimate);
				// Shows the MAX message when intimacy equals the master's MaxIntimate, and
				// "current/max" otherwise.
				if (this.intimatePoint == this.Master.MaxIntimate) {
					value.text += MessageManager.GetMessage (MessageID.CardListLabelIntimateMax);
				} else {
					value.text += this.intimatePoint + "/" + this.Master.MaxIntimate;
				}
				value.alignment = TextAnchor.LowerCenter;
				break;
			case CardOrder.Atk:
			case CardOrder.Hp:
				label.text = MessageManager.GetMessage (MessageID.CardListLabelAtkHp);
				// With useIngEffect, attack and HP come from GetAtk and GetHP and are colored.
				// Otherwise the stored atk and hp are printed as they are.
				if (useIngEffect) {
					value.text = (this.GetAtk (useIngEffect) + "\n" + this.GetHP (useIngEffect)).SetColor ("#ffc1fd");
				} else {
					value.text = this.atk + "\n" + this.hp;
				}
				value.alignment = TextAnchor.LowerLeft;
				break;
			case CardOrder.SparkleCount:
				{
					label.text = string.Empty;
					value.text = MessageManager.GetMessage (MessageID.CardListLabelSparkle);
					// Shows sparkles done over sparkles possible. Example: LevelMax 60, MaxLevel
					// 50 and BreakMaxLevel 70 give "10/20".
					value.text += ((int)this.LevelMax - this.Master.MaxLevel) + "/" + (this.Master.BreakMaxLevel - this.Master.MaxLevel);
					value.alignment = TextAnchor.LowerLeft;
				}
				break;
			// Any other order shows level and cost.
			default:
				label.text = MessageManager.GetMessage (MessageID.CardListLabelLvCp);
				value.text = this.level + "\n" + this.Master.Cost;
				value.alignment = TextAnchor.LowerLeft;
				break;
			}
		}

	}

	/// <summary>
	/// The user's profile and resources from login. Its setters are private, and only the three
	/// Update methods change it afterwards.
	/// </summary>
	public class UserStatus
	{
		[JsonField]
		public long userId { get; private set; }// ユーザID	※adtracking API情報
		[JsonField]
		public string userName { get; private set; }// ユーザ名
		[JsonField]
		public long level { get; private set; }// ユーザレベル
		[JsonField]
		public long exp { get; private set; }// ユーザ経験値
		[JsonField]
		public long userTypeId { get; private set; }// ユーザ姉ドル種別ID	1:東條七花,2:姫咲永,3:御堂聖子,4:奥戸恵美
		/// <summary>
		/// nextLvExp, nextRankExp and comment carry no JsonField attribute, unlike the fields
		/// around them.
		/// </summary>
		public long nextLvExp { get; private set; }// 次レベルに必要な経験値
		[JsonField]
		public long charisma { get; private set; }
		[JsonField]
		public long maxCharisma { get; private set; }
		public long nextRankExp { get; private set; }// 次ランクに必要な経験値
		[JsonField]
		public long money { get; private set; }// 所持金
		[JsonField]
		public long friendPoint { get; private set; }// 所持フレンドポイント
		[JsonField]
		public long coin { get; private set; }// 所持金貨
		[JsonField]
		public CoinDetail coinDetail { get; private set; }
		[JsonField]
		public long connectionPoint { get; private set; }// 連携ポイント	※作成時は合計値が音楽ゲーでも入ってたけど、各自のDBのをちゃんと入れる方針
		[JsonField]
		public long studioRank { get; private set; }// スタジオランク
		[JsonField]
		public long totalFan { get; private set; }// トータルファン数
		[JsonField]
		public long cardNum { get; private set; }// 所持カード数
		[JsonField]
		public long maxCardNum { get; private set; }// 最大カード数	最大１００枚
		[JsonField]
		public long winNum { get; private set; }// 対戦戦勝回数
		[JsonField]
		public long loseNum { get; private set; }// 対戦敗戦回数
		[JsonField]
		public long maxFriendNum { get; private set; }// フレンド最大数
		[JsonField]
		public long profileCardId { get; private set; }// プロフィールカードID
		public string comment { get; private set; }// ひと言コメント
		[JsonField]
		public long charismaRecoveryTime { get; private set; }
		/// <summary>
		/// Paid coins are the total minus the free part in coinDetail. Example: 500 coins with 120
		/// free gives 380.
		/// </summary>
		public long paidCoin { get { return this.coin - this.coinDetail.freeCoin; } }
		[JsonField]
		public bool raidRequestFlg { get; private set; }//救援依頼を出せるかどうか trueなら依頼出せる
		[JsonField]
		public bool privateLessonFlg { get; private set; }//トレーニング依頼(新仕様)を出せるかどうか trueなら依頼できない。任務に応じてDBでfalseにしてる
		[JsonField]
		public bool greetingFlg { get; private set; }//挨拶を出せるかどうかtrueならできない。任務に応じてDBでfalseにしてる
		[JsonField]
		public bool gachaChanceVariationFlg { get; private set; }//スカウトを確率で出す場合はtrue
		[JsonField]
		public string userCode { get; private set; }//ユーザーコード
		[JsonField]
		public long seventhPoint { get; private set; }//「クリアポイント」表記に統一
		/// <summary>
		/// Updates the profile card, user name and user type in place after the matching user
		/// actions.
		/// </summary>
		public void UpdateProfileCardId(long newProfileCardId)
		{
			this.profileCardId = newProfileCardId;
		}
		public void UpdateUserName(string name)
		{
			this.userName = name;
		}
		public void UpdateUserTypeId(long id)
		{
			this.userTypeId = id;
		}
	}
}
