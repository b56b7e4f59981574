using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
	/// <summary>
	/// オプションページのレスポンス
	/// </summary>
	public class ResOption : BaseResponse
    {
        /// <summary>URLパラメータ</summary>
        public static string ApiName = "option/result";
    }
}
