using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ルーレットガチャリスト取得のレスポンス
	/// </summary>
	public class ResNextNumberRoulette : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/roulette";
        /// <summary>表示ガチャアイテムID</summary>
        [JsonField]
        public long[] effectList { get; private set; }
        /// <summary>イベント情報</summary>
        [JsonField]
        public EventInfoForNextNumberLive eventInfo { get; private set; }
        /// <summary>ユーザーのイベント状態</summary>
        [JsonField]
        public UserEventStatusForNextNumberLive userEventStatus { get; private set; }
    }
}
