/*
 * Reply of sns/transfer_setup, returning pid together with the ivs and eud strings for the account
 * transfer, all read-only to callers.
 */
using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID引き継ぎ準備
    /// </summary>
    public class ResSNSTransferSetup : BaseResponse
    {
        [JsonField]
        public long pid { get; private set; }      //pid
        [JsonField]
        public string ivs { get; private set; }    //iv
        [JsonField]
        public string eud { get; private set; }    //引き継ぎパスワード
                                                   // APIのURL定義
        public static string ApiName = "sns/transfer_setup";
    }
}
