using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
	/// <summary>
	/// 新規お知らせ情報のレスポンス
	/// </summary>
	public class ResNewInformation : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "mypage/information";
        /// <summary>お知らせ一覧</summary>
        [JsonField]
        public Information[] informationList { get; private set; }
        /// <summary>全てのお知らせ一覧を見に行くフラグ</summary>
        [JsonField]
        public bool seesMore { get; private set; }
    }

    /// <summary>
    /// 一件のお知らせ情報
    /// </summary>
    public class Information
    {
        /// <summary>InformationType</summary>
        [JsonField]
        public long infoType { get; private set; }
        /// <summary>遷移先パラメータ</summary>
        [JsonField]
        public string infoParam { get; private set; }
        /// <summary>遷移先URL</summary>
        [JsonField]
        public string url { get; private set; }
    }
}
