using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// ネクストナンバーライブプレイ開始通信のレスポンス
	/// </summary>
	public class ResNextNumberLiveStart : ResLiveStageStart
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "nnlive/start";
    }
}
