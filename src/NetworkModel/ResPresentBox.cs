using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// プレゼントボックス情報通信のレスポンス
	/// </summary>
	public class ResPresentBox : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "present/main";
        /// <summary>ユーザーが所持しているプレゼントのリスト</summary>
        [JsonField]
        public UserPresent[] userPresentList { get; private set; }
        /// <summary>期限付きのプレゼントのリスト</summary>
        [JsonField]
        public InterimPresent[] interimPresentList { get; private set; }
        /// <summary>自分の所持フレンドポイント</summary>
        [JsonField]
        public UserStatusForPresentMain userStatus { get; private set; }
    }

    /// <summary>
    /// ユーザーのプレゼント情報
    /// </summary>
    public class UserPresent
    {
        /// <summary>UserPresentID</summary>
        [JsonField]
        public long userPresentId { get; private set; }
        /// <summary>付与タイプ</summary>
        [JsonField]
        public long presentType { get; private set; }
        /// <summary>付与プレゼントID</summary>
        [JsonField]
        public long presentId { get; private set; }
        /// <summary>付与本数</summary>
        [JsonField]
        public long presentNum { get; private set; }
        /// <summary>個別メッセージ</summary>
        [JsonField]
        public string message { get; private set; }
        /// <summary>
        /// カード初担当時のカード情報
        /// </summary>
        [JsonField]
        public CardInfo cardInfo { get; private set; }
    }
    
    /// <summary>
    /// 担当カードのリリース演出で使う情報
    /// </summary>
    public class CardInfo
    {
        /// <summary>SPスキル発動演出を発動させるタイミング</summary>
        [JsonField]
        public long sparkleTime { get; private set; }
    }
    
    /// <summary>
    /// 期限付き情報
    /// </summary>
    public class InterimPresent : UserPresent
    {
        /// <summary>期限</summary>
        [JsonField]
        public long receiveDeadline { get; private set; }
    }

    /// <summary>
    /// 自分の所持フレンドポイント
    /// </summary>
    public class UserStatusForPresentMain
    {
        /// <summary>自分の所持フレンドポイント</summary>
        [JsonField]
        public long friendPoint { get; private set; }
    }
}
