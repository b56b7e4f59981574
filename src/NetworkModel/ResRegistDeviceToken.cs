/*
 * Reply of setup/device/token; it adds no data beyond BaseResponse.
 */
using Donuts.Network;
using Donuts.Datas;

namespace NetworkModel
{
    public class ResRegistDeviceToken : BaseResponse
    {
        // APIのURL定義
        public static string ApiName = "setup/device/token";
    }
}
