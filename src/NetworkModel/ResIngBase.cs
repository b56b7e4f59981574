using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// アイングリクエストのResponse基底
    /// アイングリクエストを送ったときに継承されているクラスからのResponse
    /// </summary>
    public class ResIngBase : BaseResponse
    {
        /// <summary>
        /// チケット所持数
        /// </summary>
        [JsonField]
        public long ticketNum { get; private set; }

        /// <summary>
        /// 解放されたスロットのIDリスト
        /// </summary>
        [JsonField]
        public long[] slotReleaseIdList { get; private set; }
    }

    /// <summary>
    /// PVPイベント状態レスポンス
    /// </summary>
    public class ResPvpEventStatus : EventCpForPvp
    {
        /// <summary>
        /// Event item details sent along with the star fields inherited from EventCpForPvp.
        /// </summary>
        [JsonField]
        public EventItemInfo[] eventItemInfo { get; private set; }
    }

    /// <summary>
    /// PVPイベントのスター情報
    /// </summary>
    public class EventCpForPvp
    {
        /// <summary>
        /// 現在の所持数
        /// </summary>
        [JsonField]
        public long eventStar { get; private set; }

        /// <summary>
        /// 上限値
        /// </summary>
        [JsonField]
        public long maxEventStar { get; private set; }

        /// <summary>
        /// 回復までの残り時間
        /// </summary>
        [JsonField]
        public long eventStarRecoveryTime { get; private set; }
    }
}
