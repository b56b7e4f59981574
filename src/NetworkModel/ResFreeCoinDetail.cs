/*
 * Response listing free coin purchase limits. Each entry pairs a limit amount with the time that
 * limit applies, the same pairing as nextLimitCoin and nextLimitTime in CoinDetail.
 */
using Donuts;
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    public class ResFreeCoinDetail : BaseResponse
    {
        public static string ApiName = "coin/free/list";
        /// <summary> フリーコインの上限額と購入時間のリスト </summary>
        [JsonField]
        public FreeCoinDetail[] freeCoinLimitList { get; private set; }
    }
    public class FreeCoinDetail
    {
        /// <summary> 購入時に変更するフリーコインの上限額　 </summary>
        [JsonField]
        public long limitCoin { get; private set; }
        /// <summary> 上限額に達したら、上限額に変更するタイミング　 </summary>
        [JsonField]
        public long limitTime { get; private set; }
    }
}
