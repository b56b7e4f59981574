/*
 * Response model for the roulette gacha pick: session id, chosen PanicTune and chart, background
 * type, and the CP left after spending. PanicTune maps its effectId onto PanicTuneType and builds
 * its small, middle and large image names from the id. It can be deserialized or built directly
 * from an id and a parameter.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// ルーレットガチャのレスポンス
	/// </summary>
	public class ResNextNumberRouletteSelect : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/rouletteselect";
        /// <summary>ライブセッション情報</summary>
        [JsonField]
        public long sessionId { get; private set; }
        /// <summary>選択したガチャアイテム</summary>
        [JsonField]
        public PanicTune selectedEffect { get; private set; }
        /// <summary>選択したチャート情報</summary>
        [JsonField]
        public Chart selectedChart { get; private set; }
        /// <summary>選択した背景のルーレットガチャ演出か、ネクストナンバーライブのイベント背景か</summary>
        [JsonField]
        public long backGroundType { get; private set; }
        /// <summary>消費したCPを返す</summary>
        [JsonField]
        public EventCpForNextNumberLive eventCp { get; private set; }
    }

    /// <summary>
    /// ネクストナンバーライブ〜パニックチューンの情報
    /// </summary>
    public class PanicTune
    {
		/// <summary>
		/// A shared one-element array holding a PanicTune with all default fields: effectId 0,
		/// param 0, name and rewardItem null. Every user sees the same instance.
		/// </summary>
		public static readonly PanicTune[] Dummy = new PanicTune[] { new PanicTune() };

		/// <summary>ネクストナンバーライブ〜パニックチューン名</summary>
		[JsonField]
        public string name { get; private set; }
        /// <summary>ネクストナンバーライブ〜パニックチューンID</summary>
        [JsonField]
        public long effectId { get; private set; }
        /// <summary>ネクストナンバーライブ〜パニックチューンのパラメータ</summary>
        [JsonField]
        public float param { get; private set; }
        /// <summary>ネクストナンバーライブ〜パニックチューン中に支払うと手に入るもの</summary>
        [JsonField]
        public RewardItem rewardItem { get; private set; }

        /// <summary>
        /// effectId is narrowed to int before the enum cast. An id with no named PanicTuneType
        /// member still casts without error and gives an unnamed enum value.
        /// </summary>
        public PanicTuneType Type { get { return (PanicTuneType)(int)effectId; } }

        /// <summary>
        /// 画像の名前を取得
        /// </summary>
        /// <returns></returns>
        public string GetFileName()
        {
            // effectId 5 gives panic_tune_05.png. Ids of 100 or more print all their digits.
            return "panic_tune_" + effectId.ToString("00") + ".png";
        }
        
        /// <summary>
        /// 中画像の名前を取得
        /// </summary>
        /// <returns></returns>
        public string GetMiddleFileName()
        {
            return "panic_tune_" + effectId.ToString("00") + "_middle.png";
        }

        /// <summary>
        /// 大きい画像の名前を取得
        /// </summary>
        /// <returns></returns>
        public static string GetLargeFileName(long id)
        {
            // Static and takes the id as a parameter, so a large image name can be built without a
            // PanicTune instance.
            return "panic_tune_" + id.ToString("00") + "_large.png";
        }

        public PanicTune()
        {}

        /// <summary>
        /// Only the id and parameter are set; name and rewardItem stay null.
        /// </summary>
        public PanicTune(long id, float param)
        {
            this.effectId = id;
            this.param = param;
        }
    }
}
