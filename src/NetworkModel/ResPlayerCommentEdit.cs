using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// プレイヤーコメント編集のレスポンス
	/// </summary>
	public class ResPlayerCommentEdit : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "player/comment/result";
    }
}
