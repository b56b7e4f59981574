using Donuts.Network;

namespace NetworkModel
{
    /// <summary>
	/// ユニット編成変更のレスポンス
	/// </summary>
    public class ResMainUnitChange : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "unit/main";
    }
}
