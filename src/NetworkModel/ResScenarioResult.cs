using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    /// <summary>
    /// シナリオ結果
    /// </summary>
    public class ResScenarioResult : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "scenario/result";
    }
}
