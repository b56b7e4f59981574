using Donuts.Datas;
using Donuts.Network;

namespace NetworkModel
{
    // セットアップ完了通知
    public class ResSetupComp : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "setup/comp";
    }
}
