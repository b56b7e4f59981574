/*
 * Response model for sns/unSyncID, carrying a single boolean result JSON field.
 */
using Donuts.Datas;

namespace NetworkModel
{
    public class ResSNSUnSyncID : Donuts.Network.BaseResponse
    {
        public static string ApiName = "sns/unSyncID";

        [JsonField]
        public bool result { get; private set; }
        
    }
}
