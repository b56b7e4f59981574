/*
 * Reply of sns/get_token, carrying one custom token string for account linking on top of
 * BaseResponse.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID連携カスタムトークン取得
    /// </summary>
    public class ResSNSGetCustomToken : BaseResponse
    {
        [JsonField]
        public string customToken { get; private set; }  //カスタムトークン
                                                         // APIのURL定義
        public static string ApiName = "sns/get_token";
    }
}
