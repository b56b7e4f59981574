using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ネクストナンバーライブアイテム使用のレスポンス
	/// </summary>
	public class ResNextNumberLiveItem : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/item";
        /// <summary>イベント状態</summary>
        [JsonField]
        public UserEventStatusForNextNumberLive userEventStatus { get; private set; }
        /// <summary>アイテム選択ポップで使う所持アイテムの状況</summary>
        [JsonField]
        public UserItem userItem { get; private set; }
    }
}
