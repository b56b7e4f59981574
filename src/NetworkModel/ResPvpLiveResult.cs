/*
 * Models the livepvp/result reply at the end of a PvP live. It extends ResLiveStageResult, adds
 * the same three timing fields as the other IResPvpBase replies, and reports both sides' outcomes
 * plus achievement rewards. EventResult holds each side's score, attack sum, tension, combo and
 * event items. UserEventResult extends it with match result, ratings before and after, and event
 * points, so the rival's result lacks those player-only fields.
 */
using Donuts.Datas;
using Donuts.Network;
using Live;
using Live.Pvp;

namespace NetworkModel
{
    /// <summary>
    /// リザルト通信
    /// </summary>
    public class ResPvpLiveResult : ResLiveStageResult, IResPvpBase
    {
        [JsonField]
        public long timeLimit { get; private set; }                                 // タイムリミット
        [JsonField]
        public long nextConnectionFrame { get; private set; }                       // 次回通信フレーム
        [JsonField]
        public long userNextAction { get; private set; }                            // 勝利時動作選択
        [JsonField]
        public UserEventResult userEventResult { get; private set; }                // ユーザー結果
        [JsonField]
        public EventResult rivalEventResult { get; private set; }                   // ライバル結果
        [JsonField]
        public EventReward[] rewardEventAchieveList { get; private set; }           // アチーブ報酬リスト

        // APIのURL定義
        public static string ApiName = "livepvp/result";
    }

    /// <summary>
    /// イベント情報
    /// </summary>
    public class EventResult
    {
        /// <summary>
        /// Defined on the shared base, so both the player's and the rival's results carry the stars
        /// used.
        /// </summary>
        [JsonField]
        public long useNumEventStar { get; private set; }
        [JsonField]
        public long pvpScore { get; private set; }                   // 得点
        [JsonField]
        public long unitAtkWeightedSum { get; private set; }         // アタック値
        [JsonField]
        public long unitTension { get; private set; }                // テンション
        [JsonField]
        public long maxCombo { get; private set; }                   // 最大コンボ数
        [JsonField]
        public bool isFullCombo { get; private set; }                // フルコンボ判定
        /// <summary>
        /// An array of EventItemInfo, each entry pairing a recovery item ID with a count.
        /// </summary>
        [JsonField]
        public EventItemInfo[] eventItemInfo { get; private set; }   // イベントアイテム情報
    }

    /// <summary>
    /// ユーザーイベント結果
    /// </summary>
    public class UserEventResult : EventResult
    {
        [JsonField]
        public long matchResultType { get; private set; }        // 勝敗結果
        /// <summary>
        /// Rating and rating class come as before and after pairs. The change is newRating minus
        /// rating; for example, 1480 and 1512 give +32.
        /// </summary>
        [JsonField]
        public long rating { get; private set; }                     // レート値
        [JsonField]
        public long newRating { get; private set; }                  // レート値（変更後）
        [JsonField]
        public long ratingClass { get; private set; }                // レート表示値
        [JsonField]
        public long newRatingClass { get; private set; }             // レート表示値（変更後）
        [JsonField]
        public long userEventPoint { get; private set; }             // プレイヤーの得たイベントポイント
        [JsonField]
        public long getUserEventPoint { get; private set; }          // 今回得たイベントポイント
        [JsonField]
        public long eventRanking { get; private set; }               // プレイヤーの順位
    }
}
