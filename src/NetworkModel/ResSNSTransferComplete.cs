using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID引き継ぎ完了
    /// </summary>
    public class ResSNSTransferComplete : BaseResponse
    {

        // APIのURL定義
        public static string ApiName = "sns/transfer_complete";
    }
}
