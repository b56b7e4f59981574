/*
 * Response model for sns/transferid: a boolean result plus pid, userID and playerName JSON fields,
 * each readable but set only privately.
 */
using Donuts.Datas;

namespace NetworkModel
{
    public class ResSNSTransferID : Donuts.Network.BaseResponse
    {
        public static string ApiName = "sns/transferid";

        [JsonField]
        public bool result { get; private set; }

        [JsonField]
        public long pid { get; private set; }

        [JsonField]
        public string userID { get; private set; }

        [JsonField]
        public string playerName { get; private set; }
        
    }
}
