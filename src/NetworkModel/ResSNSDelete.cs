using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID連携削除
    /// </summary>
    public class ResSNSDelete : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "sns/unsync";
    }
}
