using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
    /// SNS ID連携
    /// </summary>
    public class ResSNSSync : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "sns/sync";
    }
}
