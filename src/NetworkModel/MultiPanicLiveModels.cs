using Donuts.Network;
using Donuts.Datas;
using LZ4;
using UnityEngine;

namespace NetworkModel
{
    /// <summary>
    /// 集団恐怖症ライブ MainAPI レスポンス
    /// </summary>
    public class ResMultiPanicLiveMain : ResLiveStageMain
    {
        // APIリクエスト時のアドレス
        public new static string ApiName = "exlive/panic/main";
    }

    /// <summary>
    /// 集団恐怖症ライブGuestAPI レスポンス
    /// </summary>
    public class ResMultiPanicLiveGuest : ResLiveStageGuest
    {
        /// <summary>
        /// Each class uses "new" to hide the base ApiName for the exlive/panic endpoints.
        /// </summary>
        public new static string ApiName = "exlive/panic/guest";
    }

    /// <summary>
    /// 集団恐怖症ライブ UnitAPI レスポンス
    /// </summary>
    public class ResMultiPanicLiveUnit : ResLiveStageUnit
    {
        /// <summary>
        /// Same exlive/panic prefix as the other panic-live responses.
        /// </summary>
        public new static string ApiName = "exlive/panic/unit";
    }

    /// <summary>
    /// 集団恐怖症ライブ StartAPI レスポンス
    /// </summary>
    public class ResMultiPanicLiveStart : ResLiveStageStart
    {
        /// <summary>
        /// Same exlive/panic prefix as the other panic-live responses.
        /// </summary>
        public new static string ApiName = "exlive/panic/start";
    }

    /// <summary>
    /// 集団恐怖症ライブ ResultAPI レスポンス
    /// </summary>
    public class ResMultiPanicLiveResult : ResLiveStageResult
    {
        /// <summary>
        /// Same exlive/panic prefix as the other panic-live responses.
        /// </summary>
        public new static string ApiName = "exlive/panic/result";
    }

    /// <summary>
    /// 集団恐怖症ライブ ライブイベント情報格納クラス
    /// </summary>
    public class MultiPanicInfo
    {
        /// <summary>  満足度 </summary>
        [JsonField]
        public long satisfactoryRate { get; private set; }

        /// <summary>  今回獲得したスコア </summary>
        [JsonField]
        public long score { get; private set; }

        /// <summary> 現在の観客数 </summary>
        [JsonField]
        public long audienceNum { get; private set; }

        /// <summary> 現在の観客最大数 </summary>
        [JsonField]
        public long audienceMaxNum { get; private set; }

        /// <summary> アイング上昇状態 </summary>
        [JsonField]
        public bool isIngLevelUp { get; private set; }
    }
}
