/*
 * Response model for claiming a mission reward: the server's message, whether the reward was
 * received, and a ForcePopup.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// ミッションリザルト処理のレスポンス
    /// </summary>
    public class ResMissionResult : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "mission/result";
        /// <summary>ミッション報酬受領のコメント</summary>
        [JsonField]
        public string message { get; private set; }
        /// <summary>ミッション報酬受領フラグ</summary>
        [JsonField]
        public bool receiveFlag { get; private set; }
        /// <summary>
        /// Parsed into a ForcePopup, whose ShowPopup can display it.
        /// </summary>
        [JsonField]
        public ForcePopup forcePopup { get; private set; }
    }

}
