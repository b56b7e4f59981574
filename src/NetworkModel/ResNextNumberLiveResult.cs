using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ネクストナンバーライブリザルト処通信のレスポンス
	/// </summary>
	public class ResNextNumberLiveResult : ResLiveStageResult
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/result";
		
        /// <summary>
        /// 総合力最大Modeに突入したフラグ
        /// </summary>
        [JsonField]
        public bool intoMaxMode { get; private set; }
    }

    /// <summary>
    /// リザルト処理後に送られてくるユーザーのイベント状態
    /// </summary>
    public class UserEventStatusForNextNumberLiveResult
    {
        /// <summary>EPシンクロゲージの割合で足された量</summary>
        [JsonField]
        public long getSynchroGauge { get; private set; }
        /// <summary>EPシンクロゲージの割合</summary>
        [JsonField]
        public long synchroGaugeRate { get; private set; }
        /// <summary>ネクストナンバーライブでの与ダメージ量 X / 100</summary>
        [JsonField]
        public float damageRate { get; private set; }
        /// <summary>ネクストナンバーライブライブpt取得量倍率 X / 100(%)</summary>
        [JsonField]
        public long livePointGetRate { get; private set; }
        /// <summary>ネクストナンバーライブイベントpt取得量倍率 X / 100(%)</summary>
        [JsonField]
        public long eventPointGetRate { get; private set; }
    }
}
