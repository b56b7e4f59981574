/*
 * Response model for sns/syncid, carrying one integer result JSON field.
 */
using Donuts.Datas;

namespace NetworkModel
{
    public class ResSNSSyncID : Donuts.Network.BaseResponse
    {
        public static string ApiName = "sns/syncid";

        [JsonField]
        public int result { get; private set; }
        
    }
}
