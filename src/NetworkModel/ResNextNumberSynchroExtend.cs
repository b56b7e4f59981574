using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// シンクロ延長したときのレスポンス
	/// </summary>
	public class ResNextNumberSynchroExtend : ResChangeCoinBase
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/extend";
        /// <summary>ユーザーのイベント状態を返す　EPシンクロゲージをシンクロ延長で0%にするので、シンクロ率を最新化する</summary>
        [JsonField]
        public UserEventStatusForNextNumberLive userEventStatus { get; private set; }
    }
}
