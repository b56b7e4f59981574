/*
 * Models the livepvp/main reply for the PvP menu: an event descriptor and a flag for held gacha
 * tickets. PvpEventInfo extends EventInfoBase with the schedule, background, stamina recovery
 * cost, scenario script, candidate songs and the player's event status. That status extends
 * ResPvpUserEventStatusBase with points, ranking and the next reward. EventItemInfo is also used
 * by EventResult in the PvP result reply.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// PvPライブメニュー表示
    /// </summary>
    public class ResPvpLiveMain : BaseResponse
    {
        [JsonField]
        public PvpEventInfo pvpEventInfo { get; private set; }          // PVPトーナメントイベント情報
        [JsonField]
        public bool isGachaReady { get; private set; }                  // ガシャチケット保有フラグ       

        // APIのURL定義
        public static string ApiName = "livepvp/main";
    }

    /// <summary>
    /// PVPトーナメントイベント情報
    /// </summary>
    public class PvpEventInfo : EventInfoBase
    {
        [JsonField]
        public long pvpEventNumber { get; private set; }              // PVPイベント番号
        /// <summary>
        /// StartTime and EndTime are plain long values, and this type does not fix their unit or
        /// epoch. Check what produces them before comparing them with local time.
        /// </summary>
        [JsonField]
        public long StartTime { get; private set; }                   // 開催開始日時
        [JsonField]
        public long EndTime { get; private set; }                     // 開催終了日時
        [JsonField]
        public bool isOpenEvent { get; private set; }                 // 開催フラグ
        [JsonField]
        public string backGroundName { get; private set; }            // 背景名
        /// <summary>
        /// Together with resourceType and resourceNum, this describes stamina recovery: a wait in
        /// seconds, plus the kind and count of item needed.
        /// </summary>
        [JsonField]
        public long eventStarRecoverySecond { get; private set; }     // 必要経過秒数
        [JsonField]
        public long resourceType { get; private set; }                // 必要アイテム種別
        [JsonField]
        public long resourceNum { get; private set; }                 // 必要アイテム数
        [JsonField]
        public string scenarioScript { get; private set; }            // シナリオスクリプト
        [JsonField]
        public CandidateChart[] candidateChartList { get; private set; }            // 出現楽曲リスト
        [JsonField]
        public UserPvPEventStatus userPvPEventStatus { get; private set; }      // PVPイベントユーザーステータス
    }

    /// <summary>
    /// PVPイベントユーザー情報
    /// </summary>
    public class UserPvPEventStatus : ResPvpUserEventStatusBase
    {
        [JsonField]
        public long numEventPoint { get; private set; }     // PVPイベントポイント
        /// <summary>
        /// This is a ranking number, not a point total; numEventPoint holds the points.
        /// </summary>
        [JsonField]
        public long userEventRanking { get; private set; }  // プレイヤーのトーナメントランカー番号
        [JsonField]
        public EventReward nextReward { get; private set; }    // PVPトーナメントの報酬
    }


    /// <summary>
    /// 結果表示情報
    /// </summary>
    public class MatchResultInfo
    {
        [JsonField]
        public long matchResultType { get; private set; }        // 勝敗結果
        [JsonField]
        public long matchResultNum { get; private set; }         // 勝敗の得点			
    }

    /// <summary>
    /// イベントアイテム情報
    /// </summary>
    public class EventItemInfo
    {
        [JsonField]
        public long recoveryItemId { get; private set; }
        [JsonField]
        public long numRecoveryItem { get; private set; }
    }


    /// <summary>
    /// チャートリスト
    /// </summary>
    public class CandidateChart
    {
        [JsonField]
        public long musicId { get; private set; }     // 楽曲ID
        [JsonField]
        public string chartName { get; private set; } // 楽曲名
    }

}
