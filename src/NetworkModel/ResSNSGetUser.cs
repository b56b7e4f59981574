/*
 * Reply of sns/get_user: a result flag plus the user code and user name for the linked account,
 * both as strings.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID連携ユーザーID取得
    /// </summary>
    public class ResSNSGetUser : BaseResponse
    {
        [JsonField]
        public bool result { get; private set; }      //結果
        [JsonField]
        public string userCode { get; private set; }    //ユーザコード
        [JsonField]
        public string userName { get; private set; }    //ユーザ名
                                                        // APIのURL定義
        public static string ApiName = "sns/get_user";
    }
}
