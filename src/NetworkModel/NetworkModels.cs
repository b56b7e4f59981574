using Donuts.Network;
using Donuts.Datas;
using LZ4;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// カードリミテッドライブ Mainレスポンス
    /// </summary>
    public class ResCardLimitedLiveMain : ResLiveStageMain
    {
        // APIリクエスト時のアドレス
        public new static string ApiName = "exlive/limit/main";
    }

    /// <summary>
    /// カードリミテッドライブ Guestレスポンス
    /// </summary>
    public class ResCardLimitedLiveGuest : ResLiveStageGuest
    {
        /// <summary>
        /// Each class uses "new" to hide the base ApiName, so this endpoint is chosen only when
        /// code refers to this type.
        /// </summary>
        public new static string ApiName = "exlive/limit/guest";
    }

    /// <summary>
    /// カードリミテッドライブ Unitレスポンス
    /// </summary>
    public class ResCardLimitedLiveUnit : ResLiveStageUnit
    {
        /// <summary>
        /// Same exlive/limit prefix as the other limited-live responses.
        /// </summary>
        public new static string ApiName = "exlive/limit/unit";
    }

    /// <summary>
    /// カードリミテッドライブ Startレスポンス
    /// </summary>
    public class ResCardLimitedLiveStart : ResLiveStageStart
    {
        /// <summary>
        /// Same exlive/limit prefix as the other limited-live responses.
        /// </summary>
        public new static string ApiName = "exlive/limit/start";
    }

    /// <summary>
    /// カードリミテッドライブ Resultレスポンス
    /// </summary>
    public class ResCardLimitedLiveResult : ResLiveStageResult
    {
        /// <summary>
        /// Same exlive/limit prefix as the other limited-live responses.
        /// </summary>
        public new static string ApiName = "exlive/limit/result";
    }

    /// <summary>
    /// カードリミテッドライブ ライブイベント情報格納クラス
    /// </summary>
    public class CardLimitedInfo : LiveStageEventInfoBase
    {
        /// <summary>  今回獲得したスコア </summary>
        [JsonField]
        public long score { get; private set; }
    }
}
