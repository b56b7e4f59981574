/*
 * Describes the livepvp/preparation reply that sets up a PvP match. It shares timeLimit,
 * nextConnectionFrame and userNextAction with the start and result replies, which also implement
 * IResPvpBase. It adds a session ID, the player's star status and a RivalPvpEventStatus. The rival
 * type extends the same ResPvpUserEventStatusBase as the player's event status in the main menu
 * reply.
 */
using Donuts.Network;
using Donuts.Datas;
using Live.Pvp;

/// <summary>
/// ライブ準備通信
/// </summary>
namespace NetworkModel
{
    public class ResPvpLivePreparation : BaseResponse, IResPvpBase
    {
        [JsonField]
        public long timeLimit { get; private set; }                                 // タイムリミット
        [JsonField]
        public long nextConnectionFrame { get; private set; }                       // 次回通信フレーム
        [JsonField]
        public long userNextAction { get; private set; }                            // 勝利時動作選択
        [JsonField]
        public long SessionId { get; private set; }                                 // セッションID
        /// <summary>
        /// Typed ResPvpEventStatus, unlike the UserPvPEventStatus in the main menu reply.
        /// </summary>
        [JsonField]
        public ResPvpEventStatus userPvpEventStarStatus { get; private set; }       // PVPイベントユーザーステータス
        [JsonField]
        public RivalPvpEventStatus rivalPvpEventStatus { get; private set; }        // ライバルPVPイベントステータス

        // APIのURL定義
        public static string ApiName = "livepvp/preparation";
    }

    /// <summary>
    /// ライバルPVPライブステータス
    /// </summary>
    public class RivalPvpEventStatus : ResPvpUserEventStatusBase
    {
        [JsonField]
        public long rivalType { get; private set; }         // ライバルの登録タイプ
        [JsonField]
        public long UserId { get; private set; }            // ライバルのユーザーID
        [JsonField]
        public string UserName { get; private set; }        // ライバルの名前
        [JsonField]
        public long Level { get; private set; }             // ライバルのレベル
        [JsonField]
        public string unitName { get; private set; }        // ライバルユニット名
        /// <summary>
        /// Identifies the rival's leader card by ID only; the card's details are not part of this
        /// reply.
        /// </summary>
        [JsonField]
        public long unitLeaderCardId { get; private set; }  // リーダーカードID
        [JsonField]
        public long eventRanking { get; private set; }      // トーナメントランカー番号
        [JsonField]
        public long rivalCommentId { get; private set; }    // ライバルのコメントID
    }
}
